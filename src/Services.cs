/// <summary>
/// Groups five public static string keys under readable field names.
/// </summary>
public class Services 
{
	public static string GAMESTART = "debut_partie";
	public static string GAMEEND = "fin_partie";
	public static string BUGGYSETTINGS = "buggy";
	public static string TRACKING = "tracking";
	public static string LOGIN = "login";
}
