/*
 * Base class letting other components switch a response on or off.
 */
using UnityEngine;

public abstract class LogicResponse : MonoBehaviour
{
  #region Public Methods
  abstract public void TriggerOn();

  abstract public void TriggerOff();
  #endregion
}
