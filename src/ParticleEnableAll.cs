/*
 * Hides each listed object at start; OnStart reactivates them in array order and plays every
 * particle system found beneath each one, inactive ones excluded.
 */
using UnityEngine;

public class ParticleEnableAll : MonoBehaviour
{
    public GameObject[] objs;
 
    private void Start()
    {
        foreach (GameObject go in objs)
        {
            go.SetActive(false);
        }
        
    }
 
    public void OnStart()
    {
        foreach (GameObject go in objs)
        {
            go.SetActive(true);

            ParticleSystem[] ps = go.GetComponentsInChildren<ParticleSystem>();
            for (int a = 0; a < ps.Length; a++)
            {
                ps[a].Play();
            }
        }
    }
}
