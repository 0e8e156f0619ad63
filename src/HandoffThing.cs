/*
 * Keeps an object alive past the scene or parent it belongs to. Handoff detaches it to the scene
 * root and marks it DontDestroyOnLoad; it is then destroyed after timeBeforeDeletion seconds, or,
 * with waitForParticleDecay, once its particle systems have no live particles left.
 */
using System.Collections;
using UnityEngine;

public class HandoffThing : MonoBehaviour
{
    public float timeBeforeDeletion = 1.0f;
    public bool waitForParticleDecay = false;

    public void Handoff()
    {
        transform.SetParent(null, true);
        DontDestroyOnLoad(gameObject);

        if (waitForParticleDecay)
        {
            StartCoroutine(DestroyAfterParticles());
        }
        else
        {
            Destroy(gameObject, timeBeforeDeletion);
        }
    }

    private IEnumerator DestroyAfterParticles()
    {
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        bool alive = true;
        while (alive)
        {
            yield return null;
            alive = false;
            foreach (ParticleSystem ps in systems)
            {
                if (ps && ps.IsAlive(true))
                {
                    alive = true;
                }
            }
        }
        Destroy(gameObject);
    }
}
