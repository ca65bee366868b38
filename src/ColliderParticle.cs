/*
 * Shows a particle effect at a buggy while it rubs against this object fast enough. At Start one
 * instance of the prefab is created, stopped and parked out of sight. The first collision fetches
 * the buggy, its mesh collider and its Car from BuggyFactory2.GetBuggy() and caches them. Enter
 * and stay contacts with that mesh collider move the effect onto the buggy and play it, and exit
 * stops it.
 */
using UnityEngine;

public class ColliderParticle : MonoBehaviour
{

    public GameObject _particlePrefab;

    private GameObject _particle;

    private Buggy _buggyTarget;

    private MeshCollider _colliderTarget;

    private Car _car;

    private ParticleSystem _ps;

    public Vector3 _offset;

    // Use this for initialization
    void Start()
    {
        _particle = Instantiate(_particlePrefab) as GameObject;
        _ps = _particle.GetComponentInChildren<ParticleSystem>();
        _ps.Stop();

		// Parks the stopped effect 100 units below the origin until a collision places it.
		_particle.transform.position = Vector3.up * -100;
        _buggyTarget = null;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        Collider colliderOther = collision.collider;
        if(_buggyTarget == null)
        {
            GameObject obj = BuggyFactory2.GetBuggy();
            if(obj != null)
            {
                _buggyTarget = obj.GetComponentInChildren<Buggy>();
                _colliderTarget = _buggyTarget.GetComponentInChildren<MeshCollider>();
                _car = obj.GetComponentInChildren<Car>();
            }
        }
        // A squared speed above 25 means faster than 5 units per second; slower contact shows no
        // effect.
        if(_colliderTarget != null &&
            _buggyTarget != null &&
            colliderOther == _colliderTarget &&
            _car.rigidbody.velocity.sqrMagnitude > 25)
        {
            // _offset is in the buggy's local space, so TransformDirection turns it into world
            // space and the effect keeps the same spot on the car as it turns.
            _particle.transform.position = _buggyTarget.transform.position +
                _buggyTarget.transform.TransformDirection(_offset);
            _particle.transform.rotation = _buggyTarget.transform.rotation;
            _ps.Play();
        }
    }

    void OnCollisionStay(Collision collision)
    {
        Collider colliderOther = collision.collider;
        if(_colliderTarget != null && 
            _buggyTarget != null &&
            colliderOther == _colliderTarget)
        {
            if(_car.rigidbody.velocity.sqrMagnitude > 25)
            {
                _particle.transform.position = _buggyTarget.transform.position +
                    _buggyTarget.transform.TransformDirection(_offset);
                _particle.transform.rotation = _buggyTarget.transform.rotation;
                if(!_ps.isPlaying)
                {
                    _ps.Play();
                }
            }
            else
            {
                _ps.Stop();
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        // Stops for any collider that leaves, not only the buggy's.
        _ps.Stop();
    }
}
