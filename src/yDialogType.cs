/// <summary>
/// Whether a yDialogBase blocks the input behind it (MODAL enables its collider) or not.
/// </summary>
public enum yDialogType
{
	MODAL,
	MODELESS,
}
