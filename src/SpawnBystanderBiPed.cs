/*
 * Builds a bystander character from the head, body and legs slices of characterToCreate and runs
 * those slices from this component's own updates. Update rebuilds the three slices whenever the
 * character asset or the female flag changes, links them to each other, and then creates,
 * refreshes and updates each one at this object's position, rotation and lossy scale. FixedUpdate
 * forwards physics steps to the slices, and OnDisable destroys them.
 */
using UnityEngine;

public class SpawnBystanderBiPed : MonoBehaviour
{
	public CharacterProperties characterToCreate;

	public float dancingTimerOffset = 0;
	public bool beFemale = false;

	public bool useCustomLayer = false;

	HeadSlice head;
	BodySlice body;
	BiPed legs;

	public bool lookAtCamera = true;

	public BiPed GetBiPed(){
		return legs;
	}

	/// <summary>
	/// Destroys each slice that exists and clears its reference, so the method can be called
	/// repeatedly.
	/// </summary>
	public void DestoryCharacter()
	{
		if(head != null)
		{
			head.Destroy();
			head = null;
		}
			
		if(body != null)
		{
			body.Destroy();
			body = null;
		}
			
		if(legs != null)
		{
			legs.Destroy();
			legs = null;
		}
	}

	void OnDisable(){
		DestoryCharacter ();
	}

	void Update(){
		// The head carries the character asset and gender it was built with, so it decides if a
		// rebuild is needed. With no character assigned and no head, this runs every frame and
		// destroys nothing.
		if(head == null || (head.properties.characterProperties != characterToCreate || head.beFemale != beFemale))
		{
			DestoryCharacter();

			if(characterToCreate != null)
			{
				// The casts need each part to create the matching slice type; a mismatch leaves
				// that reference null.
				head = CharacterSlice.CreateSlice(characterToCreate.head, beFemale) as HeadSlice;
				body = CharacterSlice.CreateSlice(characterToCreate.body, beFemale) as BodySlice;
				legs = CharacterSlice.CreateSlice(characterToCreate.legs, beFemale) as BiPed;

                if (useCustomLayer)
                {
                    head.overrideLayer = gameObject.layer;
                    body.overrideLayer = gameObject.layer;
                    legs.overrideLayer = gameObject.layer;
                }

				// Legs point to both head and body, and both point back to the legs.
				legs.forcedHeadSlice = head;
				head.forcedBiPedConnection = legs;

				legs.forcedBodySlice = body;
				body.forcedBiPedConnection = legs;

				head.zoomedInAmount = 1;
				body.zoomedInAmount = 1;
				legs.zoomedInAmount = 1;

				head.characterType = CharacterType.Bystander;
				body.characterType = CharacterType.Bystander;
				legs.characterType = CharacterType.Bystander;
			}
		}
					
		// A null head means no character was built, so the body and legs are skipped as well.
		if(head != null)
		{
			head.lookAtCamera = lookAtCamera;

			legs.dancingTimerOffset = dancingTimerOffset;

			// Each step runs legs, then body, then head.
			legs.AttemptCreation(transform.position, transform.rotation, transform.lossyScale);
			body.AttemptCreation(transform.position, transform.rotation, transform.lossyScale);
			head.AttemptCreation(transform.position, transform.rotation, transform.lossyScale);

			legs.UpdateBodyProperties();
			body.UpdateBodyProperties();
			head.UpdateBodyProperties();

			legs.Update();
			body.Update();
			head.Update();
		}
	}

	void FixedUpdate()
	{
		if(head != null)
		{
			legs.FixedUpdate();
			body.FixedUpdate();
			head.FixedUpdate();
		}
	}
}
