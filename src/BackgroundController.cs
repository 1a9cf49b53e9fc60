using UnityEngine;

/// <summary>
/// The backdrop of a story scene; its "Prologue" child covers it during the prologue.
/// </summary>
public class BackgroundController : MonoBehaviour {

	/// <summary>
	/// 1 shows the prologue, 0 hides it.
	/// </summary>
	public void SetPrologue(int status)
	{
		transform.Find("Prologue").gameObject.SetActive(status == 1);
	}
}
