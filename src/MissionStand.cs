using UnityEngine;

// The stand by the road at the spawn point that offers a mission. Tapping it (in gameplay, before
// the first step and with no mission on) opens its zoomed-in menu as the MissionStand in-game menu,
// whose MissionAcceptButton takes on the mission: reach targetScore in one run for the coins
// rewardText shows. ActiveInstance is the enabled stand.
public class MissionStand : MonoBehaviour
{
	static MissionStand s_stand;

	public static MissionStand ActiveInstance
	{
		get { return s_stand != null && s_stand.isActiveAndEnabled ? s_stand : null; }
	}

	public FontRenderer rewardText;
	public Transform zoomedInMenu;
	public GameObject standButton;
	public int targetScore = 10;
	public int reward = 20;
	public Vector3 offsetFromSpawn = new Vector3(-2, 0, 2);

	void Awake()
	{
		s_stand = this;
		rewardText.numberToInsert = reward;
	}

	void Update()
	{
		var game = Game.Instance;
		bool zoomedIn = game.inGameMenuState == InGameMenuState.MissionStand;
		zoomedInMenu.gameObject.SetActive(zoomedIn);
		standButton.SetActive(!zoomedIn && game.IsInGameplay && !game.HasPlayerStartedStepping && !game.HasPlayerDied && !Mission.Instance.IsActive);
	}

	public void Open()
	{
		Game.Instance.ShowInGameMenu(InGameMenuState.MissionStand);
		// Beside the accept button: a video that doubles the reward, while it is not doubled yet.
		if (rewardText.numberToInsert == reward)
		{
			Yodo1AdManager.instance.showMissionAdButton();
		}
	}

	public void Accept()
	{
		Mission.Instance.Accept(targetScore, rewardText.numberToInsert);
		Game.Instance.ExitInGameMenu();
	}

	// Puts the stand beside the (new) spawn point; a reloaded scene offers the reward afresh.
	public static void ResetScene(Vector3 offset, bool sceneReloaded = true)
	{
		if (s_stand != null)
		{
			s_stand.transform.position = Vector3.forward * Game.Instance.characterSpawnOffsetInChunk + s_stand.offsetFromSpawn;

			if (sceneReloaded)
			{
				s_stand.rewardText.numberToInsert = s_stand.reward;
			}
		}
	}
}
