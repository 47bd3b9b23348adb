/// <summary>
/// Experiment data: a title and the prefab keys that each of its steps adds.
/// </summary>
public class _JExperiment {
	public string experimentTitle;
	public _JStep[] steps;
}
