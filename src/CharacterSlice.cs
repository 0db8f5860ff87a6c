// The three parts a character is made of. The values are bit positions in the locked-combination
// masks (1 << type) and match GlobalReferences' slice numbering (0 legs, 1 body, 2 head).
public static class CharacterSlice
{
	public enum Type
	{
		Legs = 0,
		Body = 1,
		Head = 2,
		Count = 3,
	}
}
