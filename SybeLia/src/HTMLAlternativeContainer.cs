using System.Web.UI;

namespace SybeLia
{
	/// <summary>
	/// The container that the HTMLAlternativeTemplate is instantiated in, added ahead of the object
	/// markup.
	/// </summary>
	public class HTMLAlternativeContainer : Control, INamingContainer
	{
	}
}
