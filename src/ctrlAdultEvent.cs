/*
 * Plays a child particle effect at a touch point and hides itself once its particles have
 * finished. Init must supply the camera before PlayParticle runs.
 */
using UnityEngine;
using System.Collections;

public class ctrlAdultEvent : MonoBehaviour
{
    Transform _trans = null;
    Camera _cam = null;

    ParticleSystem[] _particles = null;

    void Awake()
    {
        _trans = transform;
        _particles = _trans.GetComponentsInChildren<ParticleSystem>();
        gameObject.SetActive(false);
    }

    public void Init(Camera cam)
    {
        _cam = cam;
    }

    public IEnumerator PlayParticle(int id)
    {
        gameObject.SetActive(true);

        _trans.position = Input.touches[id].position;
        // The depth is the camera's negated z, so a camera at z -10 gives a depth of 10. For a
        // camera looking along +z, this places the effect on the z = 0 plane.
        Vector3 pos = new Vector3(Input.touches[id].position.x, Input.touches[id].position.y, -_cam.transform.position.z);
        _trans.position = _cam.ScreenToWorldPoint(pos);

        // The loop never ends, and the object is disabled once no particle system is alive.
        while (true)
        {
            bool alive = false;
            for (int i = 0; i < _particles.Length; ++i)
            {
                if (_particles[i].IsAlive())
                {
                    alive = true;
                    break;
                }
            }

            if (!alive)
                gameObject.SetActive(false);

            yield return new WaitForFixedUpdate();
        }
    }
}
