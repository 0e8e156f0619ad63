/*
 * Holds a reference to a stick object and destroys it when DestroyStick is called.
 */
using UnityEngine;

public class LevelSelectBoxAr : MonoBehaviour
{
    [SerializeField]
    GameObject objStickRoot;
    
    public void DestroyStick()
    {
        Destroy(objStickRoot);
    }
    
	private void Awake()
	{

	}
	
	private void Start()
	{
	}
}
