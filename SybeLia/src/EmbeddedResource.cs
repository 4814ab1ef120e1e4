namespace SybeLia
{
	/// <summary>
	/// The result of EmbeddedResourceManager.UnpackEmbeddedResource: either a file in the web
	/// application's root (IsFilePath), or the content to write into the page.
	/// </summary>
	public class EmbeddedResource
	{
		bool mbin_isFilePath;
		string mstr_content;

		public EmbeddedResource( bool bin_isFilePath, string str_content )
		{
			mbin_isFilePath	= bin_isFilePath;
			mstr_content	= str_content;
		}

		public bool IsFilePath
		{
			get{ return mbin_isFilePath; }
		}

		public string Content
		{
			get{ return mstr_content; }
		}
	}
}
