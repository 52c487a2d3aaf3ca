/*
 * A coroutine turns the object's RectTransform about z at speed degrees a second, one step each
 * frame, while the object stays active.
 */
using System.Collections;
using UnityEngine;

public class SpinRays : MonoBehaviour
{
    public float speed = 30f;

    public IEnumerator Spin()
    {
        RectTransform rect = GetComponent<RectTransform>();
        while (gameObject.activeInHierarchy)
        {
            rect.localRotation *= Quaternion.Euler(new Vector3(0, 0, speed * Time.deltaTime));
            yield return null;
        }
    }
}
