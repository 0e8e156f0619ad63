using UnityEngine;

	public class GameObjectPathAttribute : PropertyAttribute
	{
		public string path = string.Empty;
	
		public GameObjectPathAttribute() {}
	}
