// Stand-in for the KTPlay SDK's KTError: a failed call's code and description.
public class KTError
{
	public long code;
	public string description;
}
