/// <summary>
/// The dialog prefabs yGamedata.GetDlgRes loads.
/// </summary>
public enum yDIALOGBOX
{
	Confirm,
	ConfirmTwoButton,
	Notifications,
	Termsofuse,
	TermsofuseTotalmenu,
	TransformAccount,
	TransformAccountLogin,
	TransformAccountSuccess,
	Makecodeisued,
	Contactus,
	Purchasehistory,
	SupportAgree,
	ObtainCard_Big,
	ObtainCard_Small,
}
