/*
 * Keeps a battery-saving mode that caps the frame rate at 30 with vSync off, or restores the
 * serialized target rate when switched off. Each switch writes the choice to SaveGameSystem under
 * one key, CheckInitialBatterySaver reads that key to pick a starting mode, and ToggleBatterySaver
 * flips it.
 */
using UnityEngine;

using States;
using Sub.Gnog;

public class IosMeta : SingletonMonoBehaviour<IosMeta>
{
	[SerializeField]
	private int targetFrameRate = 60;
	private bool savingBattery = false;

	void CheckInitialBatterySaver()
	{
		bool wasSaving = false;

		// A missing key counts as not saving, so a first run starts at the normal rate.
		if( true == SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData( "DATA_SAVED_BATTERY_SAVING_ENABLED" ) &&
			SingletonMonoBehaviour<SaveGameSystem>.Instance.GetBool( "DATA_SAVED_BATTERY_SAVING_ENABLED") )
		{
			wasSaving = true;
		}

		if( true == wasSaving ) TurnOnBatterySaving();
		else TurnOffBatterySaving();
	}

	public void ToggleBatterySaver()
	{
		if( true == this.savingBattery ) TurnOffBatterySaving();
		else TurnOnBatterySaving();
	}

	void TurnOnBatterySaving()
	{
		this.savingBattery = true;
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 0;
		SingletonMonoBehaviour< SaveGameSystem >.Instance.SetBool( "DATA_SAVED_BATTERY_SAVING_ENABLED", true ); 
	}
	void TurnOffBatterySaving()
	{
		this.savingBattery = false;
		Application.targetFrameRate = targetFrameRate;
		SingletonMonoBehaviour< SaveGameSystem >.Instance.SetBool( "DATA_SAVED_BATTERY_SAVING_ENABLED", false ); 
	}

	void Awake()
	{
	}
}
