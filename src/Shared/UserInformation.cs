namespace Assets.Scripts.Shared
{
	using System.Xml.Serialization;

	/// <summary>
	/// These are all serialized as attributes of the User element. ID carries the device ID, and
	/// Culture a culture name such as "en-US".
	/// </summary>
	public class UserInformation
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		[XmlAttribute("UserName")]
		public string UserName;

		/// <summary>
		/// Gets or sets the platform the user is using.
		/// </summary>
		/// <value>The platform.</value>
		[XmlAttribute("Platform")]
		public string Platform;

		/// <summary>
		/// Gets or sets the identifier of the device of the user
		/// </summary>
		[XmlAttribute("ID")]
		public string UserID;

		[XmlAttribute("Culture")]
		public string Culture;
	}
}
