namespace beldatec.Sockets
{
	/// <summary>
	/// Handed with the body of each MSGTYPE_QUESTION frame. The frame carries nothing besides its
	/// body, so neither does this.
	/// </summary>
	public class TransactionData
	{
	}
}
