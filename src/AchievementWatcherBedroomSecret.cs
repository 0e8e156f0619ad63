/*
 * Awards the bedroom-secret achievement after the frog object is grabbed totalcount times in a
 * row, then removes itself. Start passes this object and the grabbed-widget event to
 * Gnog.Utility.AddSendMessageComponent, and MsgGrabbedWidget receives each grabbed object.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementWatcherBedroomSecret : MonoBehaviour
{
	[SerializeField] private GameObject frogObj;
	[SerializeField] private int totalcount = 5;
	[SerializeField] private Destroyables destroyType = Destroyables.Component;

	private int count = 0;
	private bool done = false;

	private void MsgGrabbedWidget(GameObject obj)
	{
		if (frogObj == obj)
		{
			count++;
			if (totalcount == count)
			{
				AwardAchievement();
			}
		}
		else
		{
			// Grabbing anything else resets the streak, so with totalcount 5, the sequence frog,
			// frog, other and then five frogs awards on the last frog.
			count = 0;
		}
	}

	private void AwardAchievement()
	{
		done = true;

		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_BEDROOM_SECRET");
		DestroySelf();
	}

	private void FailedAchievement()
	{
		done = true;
		DestroySelf();
	}

	private void DestroySelf()
	{
		// destroyed on parent achievement prefab; component or gameobject?
		switch (destroyType)
		{
			case Destroyables.Component:
				Destroy(this);
				break;
			case Destroyables.GameObject:
				Destroy(gameObject);
				break;
		}
	}

	void Start()
	{
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
	}
}
