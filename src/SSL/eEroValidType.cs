/*
 * Lists validity states None, Disable and Enable, numbered 0 to 2.
 */
namespace SSL
{
	public enum eEroValidType
	{
		None = 0,
		Disable = 1,
		Enable = 2,
		END = 3,
		/// <summary>
		/// At 4 it lies above END, so ranges bounded by END exclude it.
		/// </summary>
		CountOver = 4
    }
}
