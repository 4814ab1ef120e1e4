/*
 * Abstract ASP.NET web control that renders a media object inside a div, building the markup for
 * each browser from virtual hooks that derived controls override. OnPreRender calls DataBind,
 * which marks the child controls as not created, then EnsureChildControls rebuilds them through
 * CreateControlHierarchy, so the markup reflects the latest property values. The release build
 * adds an optional HTML-alternative container and one LiteralControl holding the object markup,
 * either wrapped in an encoded script or emitted raw. Render writes the shared client script, if
 * it is not already registered, before the div. The license check in the constructor decides
 * whether an unlicensed watermark is appended. That watermark is emitted at most once per rebuild.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace SybeLia 
{
	public abstract class MediaManager : System.Web.UI.WebControls.WebControl, INamingContainer
	{		
		/// <summary>
		/// Set only by the constructor's license check; ShowWatermark reads it to suppress the
		/// watermark.
		/// </summary>
		private bool mb_licensed = false;

		/// <summary>
		/// Url to the Watermark displayed in trial mode
		/// </summary>
		private string mstr_watermarkImageURL;
		
		/// <summary>
		/// Has to be public for designer 
		/// </summary>
		public MediaManager()
		{
            // LicenseManager.Validate throws when no valid license is found, so the catch also
            // means unlicensed. ControlType is virtual, so a derived override decides which type
            // is validated.
            try
            {
	            License license = LicenseManager.Validate( ControlType, this );
	            if( license is object )
                {
		            Licensed = true;
                }
	            else
                {
		            Licensed = false;
                }
            }
            catch
            {
                Licensed = false;
            }

			// Each of these setters calls UpdateControls, which only flips ChildControlsCreated,
			// so calling them during construction is harmless.
			Alignment						= e_alignment.Default;
			DebugMode						= false;
			EolasFixEnabled					= true;
		}
		
		/// <summary>
		/// Returns the License state of the control
		/// </summary>
		bool Licensed
		{
			get{ return mb_licensed; }
			set{ mb_licensed = value; }
		}
    
        /// <summary>
        /// Url to the Media file i.e /images/test.jpg, http://server.example/videos/clip.mpeg
        /// </summary>
        protected virtual string MediaURL
        {
            get
            {
	            return "";
            }
        }

		/// <summary>
		/// Border around the Control and other child controls for debugging.
		/// </summary>
		protected virtual string BorderColor
		{
			get
			{
				return "#ff6600";
			}
		}
		
		/// <summary>
		/// Link associated with the watermark
		/// </summary>
		protected virtual string WatermarkLink
		{
			get
			{
				return "http://www.mediavendor.example";
			}
		}

		/// <summary>
		/// Name of watermark image for Media
		/// </summary>
		protected virtual string WatermarkImage
		{
			get
			{
				return "";
			}
		}
		
		protected virtual string WatermarkText
		{
			get
			{
				return "www.mediavendor.example Trial";
			}
		}
		
		protected virtual string WatermarkToolTip
		{
			get
			{
				return "RensaRex Trial";
			}
		}

		protected virtual string AssemblyName
		{
			get
			{
				return "RensaRex";
			}
		}
		
		/// <summary>
		/// Default JavaScript resource is 'Media' but this may be overridden.
		/// </summary>
		protected virtual string JavaScriptResourceName
		{
			get
			{	       
				return "Media";
			}
		}

		protected virtual string JavaScriptResourceVersion
		{
			get
			{
				return "";
			}
		}
	
		/// <summary>
		/// The HTML Div tag is used in the HTML to take the placed object controls
		/// </summary>
		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				return HtmlTextWriterTag.Div;
			}
		}

		/// <summary>
		/// Returns whether there is a media filename present
		/// </summary>
		bool HasMedia
		{
			get
			{
				// Null is checked first so that Trim is never called on null; an all-blank URL
				// counts as no media.
				return MediaURL != null && MediaURL.Trim().Length != 0 && MediaURL.Trim() != "";
			}
		}
		
		protected virtual Type ControlType
		{
			get
			{
				// Used both for license validation and as the assembly anchor for
				// EmbeddedResourceManager, so derived controls override it to point at their own
				// type and resources.
				return typeof(MediaManager);
			}
		}

		/// <summary>
		/// Determines if Visiable controls are rendered as JavaScript or Raw HTML
		/// </summary>
		protected bool JavaScriptRendering
		{			
			get
			{
				// EcmaScriptVersion.Major greater than zero means the browser reports script
				// support. When it does not, or EolasFixEnabled is false, CreateObjectControls
				// falls back to GetRawClientObject.
				return BrowserHasScript && EolasFixEnabled;
			}
		}

		bool EncodeJavaScript
		{
			get{ return true; }
		}

		/// <summary>
		/// Overriden from super class
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{		
			base.OnInit(e);
		}

		/// <summary>
		/// Method called to create controls
		/// </summary>
		protected override void CreateChildControls()
		{
			// ASP.NET calls this from EnsureChildControls whenever ChildControlsCreated is false,
			// which UpdateControls arranges.
			CreateControlHierarchy();
		}
		
		/// <summary>
		/// Create the control hierachy 
		/// </summary>
		protected virtual void CreateControlHierarchy()
		{
			// Resetting the flag lets the rebuilt hierarchy emit the watermark once more; without
			// it, a second rebuild on the same instance would lose it.
			mbin_watermarkPrinted = false;
			
			if( DebugMode ) 
			{
				CreateDebugControls();
			}
			else
			{
				CreateReleaseControls();
			}
		}
		
		/// <summary>
		/// Calling this method will dispose the children and call Create Child Controls again.
		/// </summary>
		protected void UpdateControls()
		{
			// Setting ChildControlsCreated to false marks the children as not created, so the next
			// EnsureChildControls (as in OnPreRender) rebuilds the hierarchy.
			this.ChildControlsCreated = false;
		}

		protected virtual void CreateReleaseControls()
		{
			// Passes the control's own ClientID and UniqueID; derived debug builds can call
			// CreateObjectControls with other identifiers.
			CreateObjectControls( ClientID, UniqueID );
		}

		/// <summary>
		/// This is stubbed out in the abstract class, it is overriden in the derived class.
		/// </summary>
		protected virtual void CreateDebugControls()
		{
		}

		protected void CreateObjectControls( string str_clientID, string str_uniqueID )
		{
			// The HTML alternative is added whenever the control is Visible, even when Enabled is
			// false and no object markup follows.
			if( Visible )
			{
				CreateHTMLAlternativeControls( str_clientID );
			}
			
			if( Visible && Enabled )
			{
				string str_objectCode	 	= GetObjectCode( str_clientID , str_uniqueID );
				string str_objectTestCode	= "";
				// The render test is a JavaScript boolean expression placed in an if. IE gets the
				// IE test and every other browser gets the Mozilla test, so Opera and Safari
				// cannot receive a separate test without overriding the Mozilla hook.
				if( BrowserIsIE )
				{
					str_objectTestCode		= GetRenderTestForObjectIE( str_clientID );
				}
				else if( BrowserIsFirefox )
				{
					str_objectTestCode		= GetRenderTestForObjectMozilla( str_clientID );
				}
				else if( BrowserIsOpera ) 
				{
					str_objectTestCode		= GetRenderTestForObjectMozilla( str_clientID );
				}
				else if( BrowserIsSafari )
				{
					str_objectTestCode		= GetRenderTestForObjectMozilla( str_clientID );
				}
				else
				{
					str_objectTestCode		= GetRenderTestForObjectMozilla( str_clientID );
				}

				string str_markupForObject 	= "";
				// Both paths append the watermark when it is shown; only the script path guards
				// the object with the render test.
				if( JavaScriptRendering ) 
				{
					str_markupForObject	= GetJavaScriptClientObject( str_objectCode, str_objectTestCode, str_clientID );
				}
				else
				{
					str_markupForObject	= GetRawClientObject( str_objectCode, str_objectTestCode, str_clientID );
				}
				LiteralControl litControl_markupForObject = new LiteralControl( str_markupForObject );
				
				// Add the Markup to the Child Controls
				this.Controls.Add( litControl_markupForObject );
			}
		}
		
		private string GetJavaScriptClientObject( string str_objectCode , string str_objectTestCode , string str_clientID )
		{
			HtmlTextWriter JavaScriptWriter = new HtmlTextWriter( new StringWriter() );
			JavaScriptWriter.AddAttribute( "type" , "text/javascript" );
			JavaScriptWriter.RenderBeginTag( "script" );
			
			
			// The test expression becomes the condition, so with the default "true" the object is
			// always written; the suffix added below sits inside the same block and runs only when
			// the test passes.
			string str_objectDeclaration	= "if (" +str_objectTestCode+ ") { ";
			if( ShowWatermark )
			{
				str_objectCode += WatermarkMarkup;
			}
	
			// Newlines are stripped (readable is false) because the markup is about to be placed
			// inside a double-quoted JavaScript string literal, where a raw line break would end
			// the string.
			str_objectCode 					= CleanWhiteSpace( str_objectCode, false ) ;
				
			// Create the call that writes the object markup as a block
			if( EncodeJavaScript )
			{
				// EncodeJavaScript always returns true, so this branch is the one taken: the
				// client ID goes in single quotes and the encoded markup in double quotes as
				// arguments to a client function named ActiveX_Direct_Embed.
				str_objectDeclaration	+= "ActiveX_Direct_Embed('"  + str_clientID + "',\"" + EncodedJavaScript( str_objectCode ) + "\");";
			}
			else
			{
				str_objectDeclaration	+= "GetVersionNumber('"  + str_clientID + "',\"" + str_objectCode + "\");";
			}
			
			str_objectDeclaration		+= GetJavaScriptSuffix( str_clientID );
			
			// Close the if statement
			str_objectDeclaration		+= "}";	
			
			if( EncodeJavaScript )
			{
				// The whole if-statement is encoded a second time with EncodedJavaScript2 and
				// handed, in single quotes, to a client function named activex_direct_inject
				// inside a CDATA comment wrapper.
				JavaScriptWriter.Write("/* <![CDATA[ */ activex_direct_inject('" + EncodedJavaScript2( str_objectDeclaration ) + "');///*ĢĕġĖîØěĤėĕğĕġĖîØĭğĤėĢĪĜĕī();]]>*/ ");
			}
			else
			{
				JavaScriptWriter.Write("/* <![CDATA[ */ " + str_objectDeclaration + " /*]]>*/ ");
			}				
			
			JavaScriptWriter.RenderEndTag();
			
			// The HtmlTextWriter was built over a StringWriter, whose ToString gives the rendered
			// script tag as text.
			return JavaScriptWriter.InnerWriter.ToString();
		}

		
		private string GetRawClientObject( string str_objectCode , string str_objectTestCode , string str_clientID )
		{
			// Without script rendering, the object markup is emitted as plain HTML followed by a
			// script tag containing only the suffix; the render test argument is not used on this
			// path.
			if( ShowWatermark )
			{
				str_objectCode += WatermarkMarkup;
			}
		
			HtmlTextWriter JavaScriptWriter = new HtmlTextWriter( new StringWriter() );
			
			JavaScriptWriter.AddAttribute( "type" , "text/javascript" );
			JavaScriptWriter.RenderBeginTag( "script" );
			// With the default empty suffix this writes an empty script element.
			JavaScriptWriter.Write( GetJavaScriptSuffix( str_clientID ) );
			JavaScriptWriter.RenderEndTag();	
			
			return str_objectCode + JavaScriptWriter.InnerWriter.ToString();
		}
		
		protected virtual string GetJavaScriptSuffix( string str_clientID )
		{
			return "";
		}
		
		protected string GetObjectCode( string str_clientID , string str_uniqueID )
		{
			string str_objectCode = "";
			// Opera, Safari and Netscape get their own hooks, but each defaults to the Mozilla
			// markup; any browser not listed also gets Mozilla markup.
			if( BrowserIsIE ) 
			{
				str_objectCode		= GetObjectCodeIE( str_clientID , str_uniqueID );
			}
			else if( BrowserIsFirefox ) 
			{
				str_objectCode		= GetObjectCodeMozilla( str_clientID , str_uniqueID );
			}
			else if( BrowserIsOpera ) 
			{
				str_objectCode		= GetObjectCodeOpera( str_clientID , str_uniqueID );
			}
			else if( BrowserIsSafari ) 
			{
				str_objectCode		= GetObjectCodeSafari( str_clientID , str_uniqueID );
			}
			else if( BrowserIsNetscape ) 
			{
				str_objectCode		= GetObjectCodeNetscape( str_clientID , str_uniqueID );
			}
			else 
			{
				str_objectCode		= GetObjectCodeMozilla( str_clientID , str_uniqueID );
			}
			
			return str_objectCode;
		}


		/// <summary>
		/// Get the Markup for Internet Explorer
		/// </summary>
		/// <param name="str_clientID"></param>
		/// <param name="str_uniqueID"></param>
		/// <returns></returns>
		protected virtual string GetObjectCodeIE( string str_clientID , string str_uniqueID )
		{
			return "Hello World IE";
		}
		
		protected virtual string GetObjectCodeMozilla( string str_clientID , string str_uniqueID )
		{
			return "Hello World Mozilla";
		}
		
		protected virtual string GetObjectCodeOpera( string str_clientID , string str_uniqueID )
		{
			return GetObjectCodeMozilla( str_clientID , str_uniqueID );
		}
		
		protected virtual string GetObjectCodeSafari( string str_clientID , string str_uniqueID )
		{
			return GetObjectCodeMozilla( str_clientID , str_uniqueID );
		}
		
		protected virtual string GetObjectCodeNetscape( string str_clientID , string str_uniqueID )
		{
			return GetObjectCodeMozilla( str_clientID , str_uniqueID );
		}
		
		protected virtual string GetRenderTestForObjectIE( string str_clientID )
		{
			return "true";
		}
		
		protected virtual string GetRenderTestForObjectMozilla( string str_clientID )
		{			
			return "true";
		}
		
		private bool ShowWatermark
		{
			get
			{
				try{
					// Any exception below, such as a missing HttpContext or request, falls through
					// to the catch and shows the watermark.
					if( mb_licensed ) return false;

					string str_serverName       = HttpContext.Current.Request.ServerVariables[ "SERVER_NAME" ];
					// Prefixing "" turns a null server name into an empty string so ToLower and
					// Trim cannot fail.
					str_serverName						= "" + str_serverName;
					str_serverName						= str_serverName.ToLower().Trim();
			
					bool b_serverNameIsLocalhost 	= str_serverName == "localhost" ;
			
					string str_REMOTE_ADDR				= HttpContext.Current.Request.ServerVariables[ "HTTP_X_FORWARDED_FOR" ];
					// The forwarded-for header is preferred; REMOTE_ADDR is used only when that
					// header is missing or empty.
					if( str_REMOTE_ADDR == null || str_REMOTE_ADDR == "" ) { str_REMOTE_ADDR = HttpContext.Current.Request.ServerVariables[ "REMOTE_ADDR" ]; }

					bool b_clientIsLocalhost 	= str_REMOTE_ADDR == "127.0.0.1" || str_REMOTE_ADDR == "localhost";
				
					return !b_serverNameIsLocalhost || !b_clientIsLocalhost;

				}catch{
					return true;
				}			
			}
		}

		/// <summary>
		/// Shared with CreateControlHierarchy, which clears it at the start of every rebuild.
		/// </summary>
		bool mbin_watermarkPrinted									= false;
		private string WatermarkMarkup
		{
			get
			{
				string str_markup;
				
				// The first read after a rebuild returns markup and sets the flag; every later
				// read returns "" until the next rebuild, so the script and raw paths never
				// duplicate the watermark.
				if( !mbin_watermarkPrinted )
				{
					// With no image URL (the default, since WatermarkImage returns ""), the text
					// link is used.
					if( (WatermarkImageURL == null || WatermarkImageURL == "") )
					{
						mbin_watermarkPrinted							= true;
						return WatermarkTextLinkMarkup;
					}

					mbin_watermarkPrinted							= true;
					try{
						str_markup 										= WatermarkImageMarkup;
					}
					catch{
						// If building the image markup throws, the text link is used instead so a
						// watermark still appears.
						str_markup										= WatermarkTextLinkMarkup;
					}
				}else{
					return "";
				}
				
				return str_markup;
			}
		}
		
		private string WatermarkImageMarkup
		{
			get
			{
				string str_align									= ""; 
				if( me_alignment != e_alignment.Default )
				{
					// The same align value that OnPreRender puts on the div is repeated on the
					// watermark anchor.
					str_align										= "align='" + TranslateAlignment( me_alignment ) + "' ";
				}		

                return "<a "+ str_align +" href='" + WatermarkLink + "' title='" + WatermarkToolTip + "' style='visibility:visible;overflow: visible; position:relative; z-index:1272; visibility:visible; display:block;'>\r\n                             <br /><img src='" + WatermarkImageURL + "' border='0' /></a>";
			}
		}
		
		private string WatermarkTextLinkMarkup
		{
			get
			{
				string str_align									= ""; 
				if( me_alignment != e_alignment.Default )
				{
					str_align										= "align='" + TranslateAlignment( me_alignment ) + "' ";
				}		

                return "<a "+str_align+" href='" + WatermarkLink + "' title='" + WatermarkToolTip + "' style='visibility:visible;overflow: visible; position:relative; z-index:1272; visibility:visible; display:block;'>\r\n                             <br />" + WatermarkText + "</a>";
			}
		}

		private string WatermarkImageURL
		{
			get
			{
				// An empty WatermarkImage short-circuits before any resource unpacking.
				if( WatermarkImage == null || WatermarkImage == "" ) return "";
				
				// The resolved URL is cached on the instance, so the resource is unpacked at most
				// once per control unless resolution left it empty.
				if( mstr_watermarkImageURL == null || mstr_watermarkImageURL == "" ) 
				{
					string str_watermarkImage					= "Resources.Images." + WatermarkImage;
					EmbeddedResourceManager erm	        		= new EmbeddedResourceManager( ControlType );
					EmbeddedResource e	                 		= erm.UnpackEmbeddedResource( str_watermarkImage, "", true );
					if( e.IsFilePath )
					{
						// Only a resource unpacked to a file gets a URL, resolved from the
						// application root through the parent control; otherwise the field stays
						// empty and WatermarkMarkup falls back to the text link.
						mstr_watermarkImageURL					= this.Parent.ResolveUrl( "~/" + str_watermarkImage );
					}
				}
				
				return mstr_watermarkImageURL;
			}
		}

		protected virtual void CreateHTMLAlternativeControls( string str_clientID )
		{
			// A template is instantiated into a fresh container on every rebuild. Failing that, a
			// container created earlier through the HTMLAlternativeContainer getter is re-added as
			// it is; with neither, nothing is added.
			if( m_HTMLAlternativeTemplate != null )
			{
				m_HTMLAlternativeContainer	= new HTMLAlternativeContainer();
				// The fixed ID is unique per instance because this control is an INamingContainer,
				// which prefixes child IDs with its own.
				m_HTMLAlternativeContainer.ID = "HTMLAlternative";
				m_HTMLAlternativeTemplate.InstantiateIn(m_HTMLAlternativeContainer);
                // add the control to the Controls collection!!
                this.Controls.Add(m_HTMLAlternativeContainer);
			}
			else if( m_HTMLAlternativeContainer != null )
			{
				m_HTMLAlternativeContainer.ID = "HTMLAlternative";
                // add the control to the Controls collection!!
                this.Controls.Add(m_HTMLAlternativeContainer);
			}
		}

        #region Browser Sensing 

		protected bool BrowserIsEolas 
		{
			get
			{
				// True for IE 6 or later running on Windows, and for Opera on any platform.
				return ( BrowserIsOnPC && BrowserIsIE6OrGreater ) || BrowserIsOpera; 
			}
		}

		// OnPC
		protected bool BrowserIsOnPC
		{
			get
			{
				string str_platform					= HttpContext.Current.Request.Browser.Platform;
				// Windows is detected from the Win16 or Win32 capability flags, or from a platform
				// string whose first three letters are "win" in any case.
				return HttpContext.Current.Request.Browser.Win16 || HttpContext.Current.Request.Browser.Win32 || ( str_platform.Substring( 0, 3 ).ToLower() == "win" );
			}
		}

		protected bool BrowserIsIE
		{
			get
			{
				return HttpContext.Current.Request.Browser.Browser == "IE";
			}
		}
		
		protected bool BrowserIsIE6OrGreater
		{
			get
			{
				// MajorVersion is compared only when the browser name is exactly "IE".
				if( HttpContext.Current.Request.Browser.Browser == "IE" && HttpContext.Current.Request.Browser.MajorVersion >= 6 ) return true;
				return false;
			}
		}
		
		protected bool BrowserIsFirefox
		{
			get
			{
				return HttpContext.Current.Request.Browser.Browser == "Firefox";
			}
		}
		
		protected bool BrowserIsOpera
		{
			get
			{
				return HttpContext.Current.Request.Browser.Browser == "Opera";
			}
		}
		
		protected bool BrowserIsSafari
		{
			get
			{
				return HttpContext.Current.Request.Browser.Browser == "Safari";
			}
		}
		
		protected bool BrowserIsNetscape
		{
			get
			{
				return HttpContext.Current.Request.Browser.Browser == "Netscape";
			}
		}

		protected bool BrowserHasScript
		{
			// ECMAScriptVersion from the browserCapabilities class is a System.Version type
			// Posses: int major (1,2 or 3) and int minor, minor version (0 or 5)
			get
			{
				return HttpContext.Current.Request.Browser.EcmaScriptVersion.Major > 0;
			}
		}

        #endregion

		public override void DataBind()
		{
			base.DataBind();
			// Binding is followed by marking the children as not created, so the next
			// EnsureChildControls rebuilds them with any bound values.
			UpdateControls();
		}

		object m_dataSource;
        public virtual object  DataSource
        {
            get
            {
	            // Stored only; nothing in this class reads it when building the markup.
	            return m_dataSource;
            }
            set
            {
	            m_dataSource				= value;
            }
        }

		/// <summary>
		/// Overriden from super class
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender( EventArgs e )
		{
			// The align attribute goes on the rendered div; Default adds nothing.
			if( me_alignment != e_alignment.Default )
			{
				Attributes.Add( "align", TranslateAlignment( me_alignment ) );
			}
			// DataBind clears ChildControlsCreated, so EnsureChildControls always rebuilds here
			// rather than reusing children from an earlier stage.
			DataBind();
			EnsureChildControls();
						
            // Causes no end of trouble, will have to write a proper style override for
            // Problems with height=\"height\" and width=\"width\", also for the watermarks
            Style.Clear();
            // Stop the Style properties being rendered as HTML Span tag styles
            CssClass					= "";
		}
		
		protected override void Render( HtmlTextWriter writer )
		{
		    // Try to embed the Dynamic Script File
		    try
		    {
		        // When the script block is already registered, or the resource is inline content,
		        // src stays empty and no script tag is written.
		        string str_getManagerScript = "";
		        
                // Dynamically register the media manager script
                // Register the client script only if it hasn't already been registered.
                if (!Page.IsClientScriptBlockRegistered("MediaManagerScriptHandler"))
                {
					// For the default resource name "Media" these become
					// "Resources.Scripts.Media.js" and, with a non-empty version, a name with the
					// version inserted before ".js".
					string str_defaultScript	= "Resources.Scripts." + JavaScriptResourceName + ".js";	        
					string str_versionScript	= "Resources.Scripts." + JavaScriptResourceName + "." + JavaScriptResourceVersion + ".js";	        

                    EmbeddedResourceManager erm	                = new EmbeddedResourceManager( ControlType );
                    // Unpacking always uses the default name plus the version; the versioned name
                    // is used only to build the URL when the resource is a file.
                    EmbeddedResource e	                        = erm.UnpackEmbeddedResource( str_defaultScript, JavaScriptResourceVersion, false );
                    if( e.IsFilePath )
                    {
                        if( JavaScriptResourceVersion.Length > 0 )
                        {
                            str_getManagerScript = this.Parent.ResolveUrl("~/" +str_versionScript );
                        }
                        else
                        {
                            str_getManagerScript = this.Parent.ResolveUrl("~/" +str_defaultScript );
                        }
                    }
                    else
                    {                
		                // Inline script content is written directly before the div and registered
		                // under the shared key, so later instances on the same page skip this
		                // block. A file-based script is not registered here, so each instance
		                // writes its own script tag.
		                writer.Write( e.Content );
                        Page.RegisterClientScriptBlock("MediaManagerScriptHandler", e.Content);
                    }
                }
                // Because the catch below swallows any failure, a resource problem leaves the
                // script out but the control still renders.
                if( str_getManagerScript.Length > 0 )
                {
                    writer.WriteBeginTag( "script" );
	                writer.WriteAttribute( "type" , "text/javascript"  );
	                writer.WriteAttribute( "src" , str_getManagerScript );
	                writer.Write(@">");
	                writer.WriteEndTag( "script" );
                }
		    }
		    catch{}
		    
            // Force Enabled to true during the render stage of creating object code
            bool b_tempEnabled = base.Enabled;
            // base.Enabled is the WebControl property, separate from the Enabled property declared
            // below, which CreateObjectControls checks.
            base.Enabled		= true;
			base.Render( writer );
			// Set the state of enabled back to what it was previously.
			base.Enabled		= b_tempEnabled;
		}
				
		/// <summary>
		/// The setters below all call UpdateControls so that a change forces the children to be
		/// rebuilt before rendering.
		/// </summary>
		bool mbin_debugMode;
		public virtual bool DebugMode
		{
			get{ return mbin_debugMode; }
			set{ mbin_debugMode = value; UpdateControls(); }
		}
		
		bool mbin_enabled = true;
		public virtual bool Enabled
		{
			get{ return mbin_enabled; }
			set{ mbin_enabled = value; UpdateControls(); }
		}

		bool mbin_visible = true;
		public virtual bool Visible
		{
			get{ return mbin_visible; }
			set{ mbin_visible = value; UpdateControls(); }
		}
		
		e_alignment me_alignment;
		public virtual e_alignment Alignment
		{
			get{ return me_alignment; }
			set{ me_alignment = value; UpdateControls(); }
		}
		
		bool mbin_eolasFixEnabled;
		public virtual bool EolasFixEnabled
		{
			get{ return mbin_eolasFixEnabled; }
			set{ mbin_eolasFixEnabled = value; UpdateControls(); }
		}
		
		public override Unit Width
		{
			get
			{
				// The first read stores Unit.Empty so the cast never meets null; a set also forces
				// a rebuild.
				if( this.ViewState["Width"] == null ) this.ViewState["Width"] = Unit.Empty;
				return (Unit)this.ViewState["Width"];
			}
			set
			{
				this.ViewState["Width"] = value;
				UpdateControls();
			}
		}
		
		public override Unit Height
		{
			get
			{
				if( this.ViewState["Height"] == null ) this.ViewState["Height"] = Unit.Empty;
				return (Unit)this.ViewState["Height"];
			}
			set
			{
				this.ViewState["Height"] = value;
				UpdateControls();
			}
		}
	
				
		HTMLAlternativeContainer m_HTMLAlternativeContainer = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HTMLAlternativeContainer HTMLAlternativeContainer
		{
			get 
			{
				// Created on demand so page code can add controls to it without a template;
				// CreateHTMLAlternativeControls adds it when no template is set.
				if(m_HTMLAlternativeContainer == null)
				{
					m_HTMLAlternativeContainer	= new HTMLAlternativeContainer();
				}
				return m_HTMLAlternativeContainer;
			}
		}
		
		ITemplate		m_HTMLAlternativeTemplate	= null;
		/// <summary>
		/// Parsed from the page markup as an inner property; when set, it takes precedence over any
		/// container created through the getter above.
		/// </summary>
		[Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), 
		DefaultValue( null ), TemplateContainer(typeof(HTMLAlternativeContainer)) ] 
		public virtual ITemplate HTMLAlternativeTemplate
		{
			get{return m_HTMLAlternativeTemplate;}
			set{ m_HTMLAlternativeTemplate = value; }
		}


		private string TranslateAlignment( e_alignment alignment )
		{
			switch( alignment )
			{
				// The default case also maps any value outside the four named members to an empty
				// string.
				case ( e_alignment.Default ) : return "";
				case ( e_alignment.Center ) : return "center";
				case ( e_alignment.Left ) : return "left";
				case ( e_alignment.Right ) : return "right";
				default : return "";
			}
		}

		private string EncodedJavaScript( string inx )
		{
			string outs = "";

			// Line breaks become spaces first, so multi-line input encodes as a single line.
			inx = inx.Replace( Environment.NewLine , " " );

			char[] inx_chars = inx.ToCharArray();

			for( int i = 0 ; i < inx_chars.Length ; i ++ ) 
			{
				// Each character code is subtracted from 298 plus its position modulo 8, so the
				// offset cycles through 0 to 7. For example, a character with code 60 becomes 238
				// at index 0 and 239 at index 9.
				outs += Convert.ToChar( 298 + (i%8) - Convert.ToInt16( inx_chars[i] ) );
			}

			return outs;
		}
		
		private string EncodedJavaScript2( string inx )
		{
			string outs = "";

			inx = inx.Replace( Environment.NewLine , " " );

			char[] inx_chars = inx.ToCharArray();

			for( int i = 0 ; i < inx_chars.Length ; i ++ ) 
			{
				// The same scheme as EncodedJavaScript, but with a base of 480 and an offset that
				// cycles through 0, 1 and 2.
				outs += Convert.ToChar( 480 + (i%3) - Convert.ToInt16( inx_chars[i] ) );
			}

			return outs;
		}
		
		protected string CleanWhiteSpace( string str_input , bool bin_readable )
		{
			// Only Environment.NewLine sequences are removed; other line-break characters stay in
			// place.
			str_input =	str_input.Replace( Environment.NewLine , "" );			
			
			// Replacement repeats until no double space is left. For example, four spaces become
			// two on the first pass and one on the second.
			while( str_input.IndexOf( "  " ) >= 0 ) 
				str_input = str_input.Replace( "  ", " " );
			
			if( bin_readable ) 
			{
				// The readable form puts a line break after every closing angle bracket; it must
				// not be used for markup that goes into a JavaScript string.
				str_input = str_input.Replace( ">", ">" + Environment.NewLine ); // Makes tha markup readable
			}
			
			return str_input;
		}
	}
}
