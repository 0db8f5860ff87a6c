// The physics and render layers: Unity's Default (0), then the game's own from 8.
public static class Layers
{
	/// <summary>
	/// Holds a layer index; Mask gives its bit for layer masks, and the explicit cast gives back
	/// the index.
	/// </summary>
	public struct Layer
	{
		public readonly int Index;

		public Layer(int index)
		{
			Index = index;
		}

		public int Mask
		{
			// One bit per layer: Ground, 13, gives 1 << 13 = 8192.
			get { return 1 << Index; }
		}

		public static explicit operator int(Layer layer)
		{
			return layer.Index;
		}
	}

	public static readonly Layer Default = new Layer(0);
	/// <summary>
	/// The game's layers run from 8 to 19 with no gaps.
	/// </summary>
	public static readonly Layer Player = new Layer(8);
	public static readonly Layer PlayerCorpse = new Layer(9);
	public static readonly Layer PlayerChaser = new Layer(10);
	public static readonly Layer PlayerOpponent = new Layer(11);
	public static readonly Layer PlayerBystander = new Layer(12);
	public static readonly Layer Ground = new Layer(13);
	public static readonly Layer World = new Layer(14);
	public static readonly Layer Cuttable = new Layer(15);
	public static readonly Layer Car = new Layer(16);
	public static readonly Layer Car_Wheel = new Layer(17);
	public static readonly Layer SkySphere = new Layer(18);
	public static readonly Layer UI_World3D = new Layer(19);
}
