using UnityEngine;
using UnityEngine.SceneManagement;


using Gnog;

/// <summary>
/// Meta is critical game logic that needs to stick to the game.
/// So far it manages special screen logic, splash screens, and in intention of
/// other meta game logic in the future.
/// </summary>
public class Meta : SingletonMonoBehaviour<Meta>
{
	/// <summary>
	/// Values are powers of two so they can be combined as flags.
	/// </summary>
	public enum RestartReason
	{
		None = 0x0,
		Simple = 0x1,
		FullWipe = 0x2,
		GoToLevelSelect = 0x4,
	}

	[SerializeField]
	private GameObject platformIosObj;
	[SerializeField]
	private GameObject platformPs4Obj;
	[SerializeField]
	private GameObject platformStandaloneObj;

	public GameObject pfbDratavexAnimatedLogo;

	public bool showVersion;
	public string versionString;
	public bool forceBackPanels;

	public bool eraseEverythingInLogosAlways;
	[HideInInspector]
	public RestartReason restartReason;

	public string strDratavexAnimatedLogoPath = "Assets/Prefabs/Logos/DRATAVEXAnimatedLogo.prefab";

	private void Awake()
	{
		// guard against Sample Scenes
		if (FindObjectsOfType<Meta>().Length > 1)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		// Only the setup object for the current platform is kept; an unlisted platform type keeps
		// all three.
		switch (Utility.GetPlatformType())
		{
			case PlatformType.Mobile:
				Destroy(platformPs4Obj);
				Destroy(platformStandaloneObj);
				break;
			case PlatformType.PlayStation:
				Destroy(platformIosObj);
				Destroy(platformStandaloneObj);
				break;
			case PlatformType.Standalone:
				Destroy(platformIosObj);
				Destroy(platformPs4Obj);
				break;
		}
	}
}
