using System.Collections;
using UnityEngine;

public class Test : MonoBehaviour
{
    IEnumerator Start()
    {
        // Start runs as a coroutine, so Update begins logging straight away without waiting these
        // 5 seconds.
        yield return new WaitForSeconds(5);
        print("start done");
    }

    // Update is called once per frame
    void Update()
    {
        print("update " + Time.time);
    }
}
