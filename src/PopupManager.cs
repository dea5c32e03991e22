/// <summary>
/// Runs the popup windows as a TTPManagement list of its own. While one of its windows is shown,
/// m_popupActive holds the other tutorial lists back (they wait in NewEvent).
/// </summary>
public class PopupManager : TTPManagement
{
	public bool m_popupActive;

	/// <summary>
	/// Another TTPManagement list (the tutorial) may hold the singleton; this one runs beside it.
	/// </summary>
	public override void DuplicateManager ()
	{
	}

	protected override void Awake ()
	{
		base.Awake ();
		m_iAmPopupManager = true;
	}

	/// <summary>
	/// Cleared each frame, then set again by PopupWindowOpen while the current step shows a window.
	/// </summary>
	protected override void Update ()
	{
		m_popupActive = false;
		base.Update ();
	}

	public override void PopupWindowOpen ()
	{
		m_popupActive = true;
	}
}
