/// <summary>
/// The licence record kept in the config file (fastJSON).
/// </summary>
public class JLic
{
	public string username;
	public string actdate;
	public int dayspassed;
	public string product;
	public string macid;
	public string edate;
}
