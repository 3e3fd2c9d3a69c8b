/*
 * On Awake, destroys its GameObject unless Random.Range(0, OccursEach) returns zero.
 */
using UnityEngine;

public class RandomDestroyer : MonoBehaviour
{
    [SerializeField] int OccursEach = 3;

    void Awake() {
        if(Random.Range(0, OccursEach) != 0) {
            Destroy(this.gameObject);
        }
    }
}
