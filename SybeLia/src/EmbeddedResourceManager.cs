using System;
using System.IO;
using System.Reflection;
using System.Web;

namespace SybeLia
{
	/// <summary>
	/// Unpacks the manifest resources of a control's assembly into the web application's root, so
	/// that the page can refer to them by URL.
	/// </summary>
	public class EmbeddedResourceManager
	{
		Assembly m_assembly;

		public EmbeddedResourceManager( Type type )
		{
			m_assembly = type.Assembly;
		}

		/// <summary>
		/// Writes the resource named str_name (or ending with "." + str_name) to the application's
		/// root under str_name, with a non-empty version put before the extension. Where it can't be
		/// written, a text resource comes back as a script element to write into the page.
		/// </summary>
		public EmbeddedResource UnpackEmbeddedResource( string str_name, string str_version, bool bin_binary )
		{
			string str_resourceName = null;
			foreach( string str_manifestName in m_assembly.GetManifestResourceNames() )
			{
				if( str_manifestName == str_name || str_manifestName.EndsWith( "." + str_name ) )
				{
					str_resourceName = str_manifestName;
					break;
				}
			}
			if( str_resourceName == null ) return new EmbeddedResource( false, "" );

			string str_fileName = str_name;
			if( str_version != null && str_version.Length > 0 )
			{
				str_fileName = Path.GetFileNameWithoutExtension( str_name ) + "." + str_version + Path.GetExtension( str_name );
			}

			try
			{
				string str_path = HttpContext.Current.Server.MapPath( "~/" + str_fileName );
				if( !File.Exists( str_path ) )
				{
					using( Stream stream = m_assembly.GetManifestResourceStream( str_resourceName ) )
					using( FileStream file = File.Create( str_path ) )
					{
						stream.CopyTo( file );
					}
				}
				return new EmbeddedResource( true, "" );
			}
			catch
			{
				if( bin_binary ) return new EmbeddedResource( false, "" );
				using( StreamReader reader = new StreamReader( m_assembly.GetManifestResourceStream( str_resourceName ) ) )
				{
					return new EmbeddedResource( false, "<script type=\"text/javascript\">" + reader.ReadToEnd() + "</script>" );
				}
			}
		}
	}
}
