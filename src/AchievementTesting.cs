/*
 * Test scene driver that spawns the metaPfb prefab at the origin on Awake; it also polls the
 * active InControl device for an Action1 press each frame and has a logger for ReportProgress
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using InControl;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AchievementTesting : MonoBehaviour
{
	[SerializeField] private GameObject metaPfb;
    public Text testingResultText;
    
    void ReportProgressCallback(bool b)
	{
		Debug.Log("Okay, got callback after ReportProgress (" + b + ")");
	}
   
	IEnumerator CheckConnection()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
        }
    }

	void Awake()
    {
        GameObject gme = Instantiate(metaPfb, Vector3.zero, Quaternion.identity) as GameObject;
    }

    void Start()
    {
    }

    void Update () 
	{
		if(InputManager.ActiveDevice.Action1.WasPressed)
		{
		}
    }
}
