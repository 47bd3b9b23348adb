/// <summary>
/// An item animation; Animationjson names the legacy clip, e.g. {"clip":"peelAnimation02"}.
/// </summary>
public class CAnimation {
	public CAnimation() {}

	public string Animationjson { get; set; }

	public static implicit operator bool(CAnimation pAnimation) {
		return pAnimation != null;
	}
}
