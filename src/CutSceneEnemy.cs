/*
 * Reparents anything entering its trigger beside this object, then destroys its collider.
 */
using UnityEngine;

public class CutSceneEnemy : MonoBehaviour {

    private void OnTriggerEnter(Collider col)
    {
        col.transform.SetParent(transform.parent);
        Destroy(col);
    }

}
