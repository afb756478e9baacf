/*
 * Base of every server request; each carries its message id as the MsgID XML attribute.
 */
namespace Assets.Scripts.Shared
{
	using System.Xml.Serialization;

	public abstract class BaseRequest
	{
		[XmlAttribute("MsgID")]
		public string MessageID;
	}
}
