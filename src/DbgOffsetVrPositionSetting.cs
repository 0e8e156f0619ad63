/*
 * Debug tool that shows the VR offset position: its first two children are its markers, shown and
 * hidden with it by DebugSettingVrOffsetResponse, which also switches this component on and off.
 */
using UnityEngine;

public class DbgOffsetVrPositionSetting : MonoBehaviour
{
}
