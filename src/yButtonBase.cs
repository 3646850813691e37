using UnityEngine;

/// <summary>
/// Button component of the y* dialogs (Prefab/yPrefButtonBase); yDialogBase names the object
/// after its button text and keeps the component in MyBtns. Nothing else is read from it.
/// </summary>
public class yButtonBase : MonoBehaviour
{
}
