/*
 * Base for settings entries: subclasses track unsaved changes with a dirty flag, load and save
 * their value, and react to being selected or deselected.
 */
using UnityEngine;

public abstract class ISettingItem : MonoBehaviour {
	protected bool active;

	public abstract bool IsDirty();
	public abstract void ClearDirty();
	
	public abstract void LoadItemFromStorage();
	
	public abstract void SelectItem();
	public abstract void DeselectItem();

	public abstract void SaveItemToStorage();
}
