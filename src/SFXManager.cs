using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows copies of the indexed effects at the scene's places, at objects or at points. A passing
/// one goes away by itself; the others stay until DestroyParticle.
/// </summary>
public class SFXManager : MonoBehaviour
{
    [HideInInspector]
    public bool showingFire;

    public List<GameObject> particles;
    public List<Transform> positions;
    public float lifeTime = 2f;

    private Dictionary<int, List<GameObject>> shown = new Dictionary<int, List<GameObject>>();

    private static SFXManager instance;
    public static SFXManager Instance { get { return instance; } }

    void Awake()
    {
        // The last instance to wake is the one Instance returns.
        instance = this;
    }

    public void ShowParticle(int index, int positionIndex, bool passing = false)
    {
        Show(index, positions[positionIndex].position, null, passing);
    }

    public void ShowParticleAtObject(int index, GameObject target)
    {
        // The copy is parented to the target, so it follows it. It isn't passing, so it stays
        // until DestroyParticle or until the target goes.
        Show(index, target.transform.position, target.transform, false);
    }

    public void ShowParticleAtPosition(int index, Vector3 position)
    {
        Show(index, position, null, true);
    }

    public void PlayParticle(int index)
    {
        // The copy is shown at the template's own place.
        Show(index, particles[index].transform.position, null, true);
    }

    public void DestroyParticle(int index)
    {
        // An index never shown has nothing to destroy.
        if (!shown.ContainsKey(index))
        {
            return;
        }
        foreach (GameObject particle in shown[index])
        {
            Destroy(particle);
        }
        shown[index].Clear();
    }

    private void Show(int index, Vector3 position, Transform parent, bool passing)
    {
        // Without a parent argument the copy starts at the root, so it is switched on even when
        // its template sits under an inactive holder.
        GameObject particle = Instantiate(particles[index], position, Quaternion.identity);
        particle.SetActive(true);
        particle.transform.SetParent(parent);

        if (passing)
        {
            // Passing copies remove themselves after lifeTime, 2 s by default, yet stay listed
            // under their index.
            Destroy(particle, lifeTime);
        }

        if (!shown.ContainsKey(index))
        {
            shown[index] = new List<GameObject>();
        }
        shown[index].Add(particle);
    }
}
