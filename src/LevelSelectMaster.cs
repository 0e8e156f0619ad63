/*
 * On Start, loads the levelSelect scene in Single mode, replacing every loaded scene; the
 * levelSelect choice field does not change which scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LevelSelectMaster : MonoBehaviour
{
	public enum LvlSelectChoice
	{
		WaitingRoom,
		ComputerUi,
		SurroundConveyor,
	}
	
	[SerializeField]
	private LvlSelectChoice levelSelect;
	
	private const string LVL_NAME_LEVEL_SELECT = "levelSelect";
	
	private void LoadLevelSelect()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(LVL_NAME_LEVEL_SELECT, UnityEngine.SceneManagement.LoadSceneMode.Single);
	}
	
	private void Start()
	{
		LoadLevelSelect();
	}
}
