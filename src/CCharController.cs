using UnityEngine;

/// <summary>
/// Moves and animates character items: a character's CItem.DataTable holds, per order number,
/// where it stands and which animation it plays.
/// </summary>
public class CCharController : MonoBehaviour {
	public static CCharController Instance;

	public class CharTrans {
		public string Anim;
		public Vector3 Position;
	}

	private CCharController() {
		Instance = this;
	}

	public void PlayItem(int orderNo, CObject obj) {
		if (!obj || obj.gameObject == null)
			return;
		CItem item = GUIController.Instance.GetCurrentStep().FindItem(obj.Id);
		CharTrans trans;
		if (!item || item.DataTable == null || !item.DataTable.TryGetValue(orderNo, out trans) || trans == null)
			return;
		obj.gameObject.transform.localPosition = trans.Position;
		CAnimationStyle.PlayClip(obj.gameObject.transform, trans.Anim);
	}
}
