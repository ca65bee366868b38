/*
 * Loads a recorded path from the text resource "path" into a static list of keys, each an index
 * with a position and rotation, and answers lookups by percentage. GetClosestKey brackets percent
 * / 100 between two keys by bisection. GetPosition and GetInfos interpolate between those keys,
 * and GetRotation takes the nearest key. Awake must run before any lookup, and indices must ascend
 * for the search to work.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class ParsePath : MonoBehaviour 
{
	public const int		LINEMAX 	= 6;
	public const float		BETWEENLINE	= 50f;
	
	private static ArrayList positions;
	private static float count;
	
	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		positions 			= new ArrayList();
		string infos 		= Resources.Load("path").ToString();
		// Trailing newlines are dropped, so the file may end with one.
		string[] lignes 	= infos.TrimEnd().Split('\n');
		
		count = 0;
		// Any line without a ':' separator makes tmp[1] throw here. Decimals are '.' whatever the
		// locale.
		foreach(string ligne in lignes) {
			string[] tmp 		= ligne.Split(':');
			string[] position	= tmp[1].Split('|');
			
			PathPosition current 	= new PathPosition();
			current.index 			= float.Parse(tmp[0], CultureInfo.InvariantCulture);
			current.position		= new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), float.Parse(position[2], CultureInfo.InvariantCulture));
			current.rotation 		= new Quaternion(float.Parse(position[3], CultureInfo.InvariantCulture), float.Parse(position[4], CultureInfo.InvariantCulture), float.Parse(position[5], CultureInfo.InvariantCulture), float.Parse(position[6], CultureInfo.InvariantCulture));
			positions.Add(current);
			
			count++;
		}
	}
	
	public static float GetCenterX()
	{
		// With LINEMAX 6 and BETWEENLINE 50 this is the first key's x plus 125 minus 25, that is
		// plus 100.
		return (positions[0] as PathPosition).position.x + (((ParsePath.LINEMAX - 1) * ParsePath.BETWEENLINE) / 2) - (ParsePath.BETWEENLINE / 2);
	}
	
	public static float[] GetClosestKey(float percent)
    {
		float closeBinf 	= 0;
		float closeBsup 	= 0;
		float closeB 		= 0;
		
		float d 	= percent / 100.0f;
		float l 	= 0;
		float r 	= count - 1.0f;
		float m		= Mathf.Floor(count / 2.0f);
		bool found 	= false;
		
		while (!found) {
			// Hit at once when count is at most 2, and later when the search reaches the last key;
			// all three results are then the last index.
			if (m >= count - 1) {
				m = count - 1;
				
				return new float[3]{m, m, m};
			}
			
			PathPosition mKey 	= positions[(int)(m)] as PathPosition;
			float mAddOne			= (m < count - 1 ? m + 1 : m);
			PathPosition mAdd 		= positions[(int)(mAddOne)] as PathPosition;
			
			if (mKey.index <= d && mAdd.index >= d) {
				closeBinf 	= m;
				closeBsup 	= mAddOne;
				
				// Picks the nearer key, the lower one on a tie: with keys at 0.25 and 0.5 and d
				// 0.4, 0.15 exceeds 0.1, so the upper key wins.
				closeB		= ((d - mKey.index > mAdd.index - d) ? mAddOne : m);

				found 		= true;
			}
			
			if (!found) {
				if (mKey.index > d) {
					r 	= m;
				}
				else {
					l	= m;
				}
				
				// m is not floored, so the returned indices can be fractional and callers cast
				// them; m 0.5 with m+1 1.5 reads keys 0 and 1.
				m = l + (r - l) / 2;
			}
    	}
		
		return new float[3]{closeB, closeBinf, closeBsup};
	}
	
	public static Vector3 GetPosition(float percent, int line = 1)
	{
		float d 		= percent / 100.0f;
		float[] cands	= ParsePath.GetClosestKey(percent);
		PathPosition inf 	= positions[(int)(cands[1])] as PathPosition;
		PathPosition sup 	= positions[(int)(cands[2])] as PathPosition;
		Vector3 posInf		= inf.position;
		Vector3 posSup		= sup.position;
		// Zero when both keys are the same. For example, keys 0.25 (y 10) and 0.5 (y 20) with d
		// 0.3 give ratio 0.2 and y 12.
		float ratio			= (sup.index == inf.index ? 0 : (d - inf.index) / (sup.index - inf.index));
		
		return new Vector3(posInf.x + ((line - 1) * ParsePath.BETWEENLINE), 0, 0)
		{
			y = posInf.y + (ratio * (posSup.y - posInf.y)),
			z = posInf.z + (ratio * (posSup.z - posInf.z))
		};
	}
	
	public static PathPosition GetInfos(float percent, int line = 1)
	{
		float d 		= percent / 100.0f;
		float[] cands	= ParsePath.GetClosestKey(percent);
		PathPosition inf 	= positions[(int)(cands[1])] as PathPosition;
		PathPosition sup 	= positions[(int)(cands[2])] as PathPosition;
		
		Vector3 posInf		= inf.position;
		Vector3 posSup		= sup.position;
		
		float ratio			= (sup.index == inf.index ? 0 : (d - inf.index) / (sup.index - inf.index));
		
		Vector3 position	= new Vector3(posInf.x + ((line - 1) * ParsePath.BETWEENLINE), 0, 0);
		
		position.y	= posInf.y + (ratio * (posSup.y - posInf.y));
		position.z	= posInf.z + (ratio * (posSup.z - posInf.z));
		
		// The rotation is the lower key's, not blended toward the upper one.
		return new PathPosition()
		{
			rotation 	= inf.rotation,
			position 	= position
		};
	}
	
	public static Quaternion GetRotation(float percent)
	{
		float[] cands		= ParsePath.GetClosestKey(percent);
		PathPosition inf 	= positions[(int)(cands[0])] as PathPosition;
		return inf.rotation;
	}
}
