/*
 * Socket protocol message type codes, each a distinct single bit.
 */
namespace beldatec.Sockets.Protocol
{
	public enum MESSAGE_TYPE
	{
		MSGTYPE_USER = 0x01,
		MSGTYPE_SYS = 0x02, 
		MSGTYPE_PING = 0x04,
		MSGTYPE_PINGANSWER = 0x08,
		MSGTYPE_QUESTION = 0x10,
		MSGTYPE_ANSWER = 0x20,
		MSGTYPE_REGISTER = 0x40
	}
}
