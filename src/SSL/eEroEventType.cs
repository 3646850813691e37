/*
 * Lists three event kinds, 0 to 2; END, 3, equals their count.
 */
namespace SSL
{
	public enum eEroEventType
	{
		CardGet = 0,
		MaxLevel = 1,
		MaxRank = 2,
		END = 3
    }
}
