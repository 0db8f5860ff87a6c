/*
 * A single ScriptableObject asset, loaded lazily from Resources, that the game reads for prefabs,
 * meshes, materials, sounds, colours and tuning values. It also builds runtime assets on demand
 * and caches them for the session. Colours map to shared materials and 8x8 textures through one
 * packed RGBA key. Materials map to cutout variants that SetCuttoutTexture later updates together.
 * After Unity deserializes the asset, the characters array is regrouped by rarity, and each
 * character's index is written back into it. It also sets the music and SFX mixer levels from
 * saved settings and pause state.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using PListCreator;
using Assets.Scripts;
using UnityEngine.Audio;


[System.Serializable]
public class GlobalReferences : ScriptableObject, ISerializationCallbackReceiver
{
	[Header("Tablet References")]
	public OnesieUpsell onesieUpsellPrefab;
	public OnesieUpsell onesieDogUpsellPrefab;
	public GameObject costumeUpsellPrefab;
	public GameObject missionStandPrefab;
	public OnesieUpsell halloweenUpsellPrefab;
	public OnesieUpsell holidayUpsellPrefab;
	[Header("Camera For Resampling")]
	public float tabletFovScale;
	public float tabletUIScale;
	[Header("Camera For TV OS")]
	public float tvFovScale;
	public float tvUIScale;
	[Header("Materials")]
	public Color FootStepEffectColour = Color.red;
	public Material subtractColourMaterial;
	public Material footEffectMaterial;
	[Header("Sounds")]
	public AudioClip buttonDownSound;
	public AudioClip buttonUpSound;
	public AudioClip buttonPressedSound;
	public AudioClip tntBuzz;
	public AudioClip rewindSound;
	public AudioClip reviveCountDownSound;
	public AudioClip uiCameraWooshLeft;
	public AudioClip uiCameraWooshRight;

	public RandomSoundCollection presentCollectSounds;
	public RandomSoundCollection presentDepositSounds;
	public GameObject presentCollectParticle;

	public RandomSoundCollection lavaSinkSounds;
	public RandomSoundCollection webStuckSounds;
	public RandomSoundCollection webUnstuckSounds;

	public GameObject lavaBurnedPlayerPfx;

	#region Variables
	[Header("UI References")]
	public Sprite UIStateReleased;
	public Sprite UIStatePressed;
	public Sprite UIStateDisabled;

	public Sprite DefaultLocalPlayerIcon;
	public Sprite DefaultOpponentPlayerIcon;

	public Mesh UIButtonLeft;
	public Mesh UIButtonMiddle;
	public Mesh UIButtonRight;
	public Mesh UIButtonBorderLeft;
	public Mesh UIButtonBorderMiddle;
	public Mesh UIButtonBorderRight;
	public Mesh UIButtonPlayIcon;
	public Mesh UIButtonShopIcon;
	public Mesh UIButtonAchievementIcon;
	public Mesh UIButtonUploadIcon;
	public Mesh UIButtonLockedIcon;
	public Mesh UIButtonSettingsIcon;
	public Mesh UIButtonTVOSPlay;
	public Mesh UIButtonTVOSMenu;
	public Mesh UIButtonTickIcon;
	public Mesh UIButtonPickMalesIcon;
	public Mesh UIButtonPickFemalesIcon;
	public Mesh Yodo1UIButtonIconAdForGacha;
	public Mesh Yodo1UIButtonIconCoinForCharacter;
	public Mesh Yodo1StepManLogo_en;
	public Mesh Yodo1StepManLogo_cn;
	public Mesh Yodo1StepManLogo_tw;
	public Mesh Yodo1UIButtonIconPresent;
	public Mesh CoinMesh;
	public Material CoinMaterial;
	public Material CoinFlybackMaterial;
	public Material tvOSPlayButtonMaterial;
	public Mesh CoinBagMesh;

	public Mesh CoffeeMesh;
	public GameObject CoffeeCollectParticle;
	public GameObject ExplosionParticle;

	public Color coinCounterTextInsideColor;
	public Color coinCounterTextOutsideColor;

	public Mesh[] SnowMesh;
	public Mesh PresentMesh;
	public Color[] PresentShadowColors;
	public Mesh[] PavementMesh;
	public Mesh CubeMesh;
	public Mesh FootStepEffectMesh;
	public GameObject stretchFootFeedback;
	public GameObject crackStepRingEffect;

	public Material defaultMaterial;
	public Material defaultWorldMaterial;
	public Material defaultWorldMaterialVertexColoured;
	public Shader centerCutoutShader;
	public Material levelMaterial;
	public Material levelMaterial_WindowReflection;

	public Material characterMaterial;
	public Material lockedCharacterMaterial;
	public Material purchaseFlashCharacterMaterial;
	public Material flybackCharacterMaterial;
	public Material headTilingIconMaterial;
	public Material bodyTilingIconMaterial;
	public Material legsTilingIconMaterial;
	public Material webMaterial;

	public Mesh headIconMesh;
	public Mesh bodyIconMesh;
	public Mesh legsIconMesh;

	public Material skyboxMaterial;

	public Material cuttoutCircleMaskMaterial;
	public Texture cuttoutCircleMask;

	public BiPed defaultBiPedPrefab;
	public Character maleCharacter;
	public Character femaleCharacter;

	public PhysicMaterial carPhysicsMaterial;

	[Header("Character and Vehicle")]
	public Color defaultButtonColour;
	public Color defaultButtonBorderColour;
	public Color disabledButtonColour;
	public Color disabledButtonBorderColour;
	public Color flashingButtonBorderColor = Color.yellow;
	public Color localPlayerTextColor = Color.blue;
	public Color opponentPlayerTextColor = Color.red;

	public Color defaultTextOutline;

	public AudioMixer masterMixer;
	public AudioMixerGroup sfxMixerGroup;
	public AudioMixerGroup musicMixer;
	
	/// <summary>
	/// Rebuilt from characters on every deserialization; one entry per distinct rarity, in order of
	/// first appearance.
	/// </summary>
	private List<CharacterRarityCollection> characterRarityCollections = new List<CharacterRarityCollection>();
	public CharacterProperties[] characters;
	public CharacterProperties moneyBagsCharacter;
	public ConsumableProperties[] consumables;
	public ConsumableProperties[] nonConsumables;
	[InspectorBar]
	public int firstCharacterWithUnfinalizedIAP;

	public Texture blankTexture;
	public Texture ditherTexture;

	public string[] maleCostumes;
	public string[] femaleCostumes;
	public string[] femaleNamePrefixes;
	public string[] maleNamePrefixes;
	public string[] nameSuffixes;

	public float timedPaverTimeToCollapse;
	public float timedPaverShakeAmount;
	public float timedPaverFallSpeed;
	public float timedPaverTimeToOffsetSound;
	public AnimationCurve timedPaverShakeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public AnimationCurve webStickWobble = new AnimationCurve(new Keyframe(0.0f,0.0f),new Keyframe(1.0f,1.0f));

	/// <summary>
	/// Both caches are keyed by the packed Color32 value, so colours that round to the same bytes
	/// share one entry.
	/// </summary>
	public Dictionary<int, Material> materialColors = new Dictionary<int, Material>();
	public Dictionary<int, Texture> textureColors = new Dictionary<int, Texture>();

	public TimedPaverHelper[] timedPavementObject;

	public Vector3 deathForce;
	public float playerFactor;
	public float monsterFactor;
	public GameObject monsterDeathPrefab;


	private static bool hasSetupMixerChain = false;
	/// <summary>
	/// The last unmuted music level read from the mixer; it keeps its default 0 if the mixer has
	/// only ever reported -80 here.
	/// </summary>
	private float originalMusicVol;

	private static GlobalReferences __instance = null;
	/// <summary>
	/// The first access loads the asset from Resources and keeps it in the static field. If nothing
	/// is found the field stays null, and the next access tries again.
	/// </summary>
	public static GlobalReferences Instance
	{
		get
		{
			if (__instance == null)
			{
				__instance = (GlobalReferences)Resources.Load("GlobalReferences");
			}

			return __instance;
		}
	}
	#endregion

	#region Methods



	/// <summary>
	/// World, Ground and UI_World3D layers get the world material; every other layer gets
	/// defaultMaterial.
	/// </summary>
	public static Material GetDefaultMaterialForLayer(int layer)
	{
		if (layer == (int)Layers.World || layer == (int)Layers.Ground || layer == (int)Layers.UI_World3D)
		{
			return Instance.defaultWorldMaterial;
		}

		return Instance.defaultMaterial;
	}

	/// <summary>
	/// Uses the same layer split as GetDefaultMaterialForLayer, but picks between the shared font
	/// materials.
	/// </summary>
	public static Material GetDefaultFontMaterialForLayer(int layer)
	{
		if (layer == (int)Layers.World || layer == (int)Layers.Ground || layer == (int)Layers.UI_World3D)
		{
			return PCFFont.Instance.sharedMaterial_Flyback;
		}

		return PCFFont.Instance.sharedMaterial;
	}


	
	/// <summary>
	/// Returns one shared material per 8-bit colour, cloned from the vertex-coloured world
	/// material. For example, Color.red becomes (255,0,0,255), and alpha 255 shifted by 24 sets the
	/// sign bit, so the key is -16776961. Negative keys are expected and appear as-is in the
	/// material name.
	/// </summary>
	public Material GetMaterialForColor(Color color)
	{
		Color32 col = color;
		Material mat = null;

		// One byte each of red, green, blue and alpha.
		int key = col.r | (col.g << 8) | (col.b << 16) | (col.a << 24);

		// On a miss, the material is created once and cached. Its colour is the first float colour
		// that produced this key.
		if(!materialColors.TryGetValue(key, out mat))
		{
			mat = new Material(defaultWorldMaterialVertexColoured);
			mat.name = "DefaultColor_"+key;

			mat.color = color;

			materialColors.Add(key, mat);
		}

		return mat;
	}

	/// <summary>
	/// Builds an 8x8 ARGB texture with no mipmaps, filled with one colour, and caches it in its own
	/// dictionary. Every pixel is set before Apply uploads them together.
	/// </summary>
	public Texture GetTextureForColor(Color color)
	{
		Color32 col = color;
		Texture tex = null;

		// Same key packing as GetMaterialForColor.
		int key = col.r | (col.g << 8) | (col.b << 16) | (col.a << 24);

		if(!textureColors.TryGetValue(key, out tex))
		{
			Texture2D texture = new Texture2D (8, 8, TextureFormat.ARGB32, false);

			// set the pixel values
			for (int y = 0; y < texture.height; y++)
			{
				for (int x = 0; x < texture.width; x++)
				{
					texture.SetPixel (x, y, col);
				}
			}

			// Apply all SetPixel calls
			texture.Apply ();

			tex = texture;

			textureColors.Add(key, tex);
		}

		return tex;
	}
	/// <summary>
	/// The low bit chooses the list and the remaining bits index it. Index 5 gives
	/// femaleNamePrefixes[2] and index 4 gives maleNamePrefixes[2], so each list is indexed from 0
	/// to 127.
	/// </summary>
	public string GetFirstName(byte firstNameIndex)
	{
		bool isFemale = ((firstNameIndex & 1) != 0);

		return (isFemale) ? femaleNamePrefixes[firstNameIndex / 2] : maleNamePrefixes[firstNameIndex / 2]; 
	}

	public string GetLastName(byte lastNameIndex)
	{
		return nameSuffixes[lastNameIndex];
	}

	/// <summary>
	/// Sets both mixer groups to -80 when muted; unmuted SFX goes to 0 dB, while music returns to
	/// the stored level.
	/// </summary>
	public void UpdateMixerVolumes(bool forceNoSounds, bool forceNoMusic)
	{
		float musicVol = 0;
		masterMixer.GetFloat("MusicVol", out musicVol);
		// Only levels above -80 are stored, so a muted reading never replaces the level that
		// unmuting restores.
		if (musicVol > -80)
		{
			originalMusicVol = musicVol;
		}

		bool muteMusic = forceNoMusic || forceNoSounds || Inventory.Instance.MusicVolume.Bool == false || (DebugOptions.AllowMusic == false);

		masterMixer.SetFloat("MusicVol", muteMusic ? -80 : originalMusicVol);

		// Pausing the game mutes SFX but not music.
		bool muteSounds = forceNoSounds || Inventory.Instance.SFXVolume.Bool == false || Game.Instance.IsPaused;
		masterMixer.SetFloat("SFXVol", muteSounds ? -80 : 0);
	}

	/// <summary>
	/// Slice type 0 is legs, 1 is body and 2 is head; any other value returns null.
	/// </summary>
	public Material GetTilingMaterialForSliceType(int type)
	{
		switch (type)
		{
		case 0://legs
			return legsTilingIconMaterial;
		case 1://body
			return bodyTilingIconMaterial;
		case 2://head
			return headTilingIconMaterial;
		}

		return null;
	}
	
	public Mesh GetIconMeshForSliceType(int type)
	{
		switch (type)
		{
		case 0://legs
			return legsIconMesh;
		case 1://body
			return bodyIconMesh;
		case 2://head
			return headIconMesh;
		}
		
		return null;
	}

	/// <summary>
	/// Pairs a source material with the cutout-shader copy made from it.
	/// </summary>
	private class CuttoutMaterial
	{
		public Material newMaterial;
		public Material originalMaterial;
	}

	private List<CuttoutMaterial> cuttoutMaterials = new List<CuttoutMaterial>();
	/// <summary>
	/// Looks up cached cutout copies by linear search on the source material. On a miss it builds
	/// one from centerCutoutShader, copies the source's properties, sets the dither texture and
	/// caches the copy. Repeated calls with the same material return the same copy.
	/// </summary>
	public Material GetCuttoutVersionOfMaterial(Material material)
	{
		if (material == null)
			return null;

		for (int i = 0; i < cuttoutMaterials.Count; i++)
		{
			if (cuttoutMaterials[i].originalMaterial == material)
			{
				return cuttoutMaterials[i].newMaterial;
			}
		}

		CuttoutMaterial newMat = new CuttoutMaterial();
		newMat.newMaterial = new Material(centerCutoutShader);
		newMat.originalMaterial = material;

		newMat.newMaterial.CopyPropertiesFromMaterial(material);

		newMat.newMaterial.SetTexture("_DitherTex", ditherTexture);

		cuttoutMaterials.Add(newMat);

		return newMat.newMaterial;
	}
	
	/// <summary>
	/// Applies the mask only to copies that exist now; copies created later don't get it until this
	/// is called again.
	/// </summary>
	public void SetCuttoutTexture(Texture texture)
	{
		for (int i = 0; i < cuttoutMaterials.Count; i++)
		{
			cuttoutMaterials[i].newMaterial.SetTexture("_CuttoutMask", texture);
		}
	}

	#endregion


	#region Serialisation
	public void Awake() 
	{
	}
		
	public void OnBeforeSerialize()
	{
	}
	
	/// <summary>
	/// Runs after Unity loads the asset's serialized data, so the rarity groups are rebuilt before
	/// any code reads them.
	/// </summary>
	public void OnAfterDeserialize()
	{
		RestoreCharactersRarities();
	}


	/// <summary>
	/// characterIndex is the array position, and null slots are skipped but still use up their
	/// index.
	/// </summary>
	public void RestoreCharactersRarities()
	{
		characterRarityCollections.Clear();
		
		for (int i = 0; i < characters.Length; i++)
		{
			if (characters[i])
			{
				characters[i].characterIndex = i;
				var collection = GetCharacterRarityCollection(characters[i].rarity);
				collection.list.Add(characters[i]);
			}
		}
	}
	
	/// <summary>
	/// Never returns null: an unknown rarity gets a new, empty group that is added to the list.
	/// </summary>
	public CharacterRarityCollection GetCharacterRarityCollection(int rarity) {
		for (int i = 0; i < characterRarityCollections.Count; i++)
		{
			if (characterRarityCollections[i].rarity == rarity)
				return characterRarityCollections[i];
		}
		
		CharacterRarityCollection newCollection = new CharacterRarityCollection();
		newCollection.rarity = rarity;
		characterRarityCollections.Add(newCollection);
		
		return newCollection;
	}
	#endregion
}
