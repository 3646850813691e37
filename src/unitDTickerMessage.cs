/*
 * Dialog unit that adds nothing to sslDialogUnit.
 */
using UnityEngine;

public class unitDTickerMessage : sslDialogUnit
{
}
