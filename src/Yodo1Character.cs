/*
 * Builds and drives a three-part character made of a head, a body and legs from the assigned
 * CharacterProperties. Update rebuilds the parts whenever the selection or the female flag
 * changes, links them together, and then creates and updates them in leg, body, head order.
 * OnDisable destroys the parts, so the next Update rebuilds them from scratch.
 */
using UnityEngine;

[System.Serializable]
public class Yodo1Character : MonoBehaviour
{
    public CharacterProperties characterToCreate;
    public bool lookAtCamera = true;
    public float dancingTimerOffset;
    public bool beFemale = false;
    public bool useCustomLayer = false;
    private HeadSlice head;
    private BodySlice body;
    private BiPed legs;

    public void DestoryCharacter()
    {
        if (head != null)
        {
            head.Destroy();
            head = null;
        }
        if (body != null)
        {
            body.Destroy();
            body = null;
        }
        if (legs != null)
        {
            legs.Destroy();
            legs = null;
        }
    }

    /// <summary>
    /// The parts are released whenever the component is disabled.
    /// </summary>
    private void OnDisable()
    {
        DestoryCharacter();
    }

    void FixedUpdate()
    {
        if (head != null)
        {
            // Only head is checked, because Update creates all three parts together.
            legs.FixedUpdate();
            body.FixedUpdate();
            head.FixedUpdate();
        }
    }

    void Update()
    {
        // Rebuilds when no parts exist or when the head no longer matches the chosen properties or
        // gender.
        if (head == null || head.properties.characterProperties != characterToCreate || head.beFemale != this.beFemale)
        {
            DestoryCharacter();
            if (characterToCreate != null)
            {
                head = CharacterSlice.CreateSlice(characterToCreate.head, this.beFemale) as HeadSlice;
                body = CharacterSlice.CreateSlice(characterToCreate.body, this.beFemale) as BodySlice;
                legs = CharacterSlice.CreateSlice(characterToCreate.legs, this.beFemale) as BiPed;

                if (useCustomLayer)
                {
                    head.overrideLayer = (int)Layers.Default;
                    body.overrideLayer = (int)Layers.Default;
                    legs.overrideLayer = (int)Layers.Default;
                }

                // Cross-links the parts: the legs reference the head and body, and each of those
                // references the legs back.
                legs.forcedHeadSlice = head;
                head.forcedBiPedConnection = legs;
                legs.forcedBodySlice = body;
                body.forcedBiPedConnection = legs;
                head.zoomedInAmount = 1;
                body.zoomedInAmount = 1;
                legs.zoomedInAmount = 1;
                head.characterType = CharacterType.Chaser;
                body.characterType = CharacterType.Chaser;
                legs.characterType = CharacterType.Chaser;
            }
        }

        if (head != null)
        {
            head.lookAtCamera = lookAtCamera;
            legs.dancingTimerOffset = dancingTimerOffset;

            // Legs are created and updated first, followed by the body and then the head.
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
}
