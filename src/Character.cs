using UnityEngine;

// A character model (the male and female bodies that costumes are put on).
public class Character : MonoBehaviour
{
}
