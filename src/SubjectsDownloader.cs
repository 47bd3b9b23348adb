/// <summary>
/// Left over from the removed subjects panel; GUIController only declares a field of it.
/// </summary>
public class SubjectsDownloader
{
}
