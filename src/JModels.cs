/// <summary>
/// A list of models from the back end.
/// </summary>
public class JModels
{
	public JModelInfo[] models = new JModelInfo[0];
}
