/*
 * Holds the game's resource catalog in typed lists and looks entries up for script commands. The
 * catalog is loaded by a coroutine from the single resource "ScriptResources", is cached by
 * default, and is returned through element 0 of the caller's array. Name lookups try the
 * resource's Name first and then its file stem. Most index lookups check bounds and return null,
 * but GetCharacter(int) indexes directly. Character lookups by name also fall back through three
 * display-name forms.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

namespace ADVGameEditorScript
{
public class ScriptResources
{
	/// <summary>
	/// A single message board image rather than a list, unlike the other resource kinds.
	/// </summary>
	public ScriptResourceMsgBoard	image_MessageBoard		= new ScriptResourceMsgBoard();
	
	public List<ScriptResourceBG>		list_BackGround	= new List<ScriptResourceBG>();
	public List<ScriptResourceChara>	list_Character	= new List<ScriptResourceChara>();
	public List<ScriptResourceStill>	list_Still		= new List<ScriptResourceStill>();
	public List<ScriptResourceVoice>	list_Voice		= new List<ScriptResourceVoice>();
	public List<ScriptResourceBGM>		list_BGM		= new List<ScriptResourceBGM>();
	public List<ScriptResourceSE>		list_SE			= new List<ScriptResourceSE>();
	public List<ScriptResourceMovie>	list_Movie		= new List<ScriptResourceMovie>();
	
	/// <summary>
	/// The key is always the constant "ScriptResources", so this cache holds at most one catalog.
	/// </summary>
	private static Dictionary<string, ScriptResources>	m_Cache = new Dictionary<string, ScriptResources>();

	//-------------------------------------------------------------------------
	public ScriptResourceBG	GetBackGround( string tName )
	{
		// Find returns the first match in list order, so with duplicate names the earlier entry
		// wins; the comparison is exact and case-sensitive.
		ScriptResourceBG	ret	= list_BackGround.Find( delegate( ScriptResourceBG tItem ) { return tItem.Name == tName; } );

		if( ret == null )
		{
			// The fallback lets scripts name a background by its file stem, e.g. "room01" for a
			// path ending in "\room01.png".
			ret	= list_BackGround.Find( delegate( ScriptResourceBG tItem ) { return tItem.FileNameOnly == tName; } );
		}
		
		return ret;
	}
	
	//-------------------------------------------------------------------------
	public ScriptResourceBG	GetBackGround( int tIndex )
	{
		// Out-of-range indexes, including negatives, give null instead of throwing.
		if( tIndex >= 0 && tIndex < list_BackGround.Count )
		{
			return list_BackGround[ tIndex ];
		}
		
		return null;
	}

	//-------------------------------------------------------------------------
	public ScriptResourceChara	GetCharacter( ScriptResourceChara tChara )
	{
		// Matches only on Id and returns the catalog's own instance, not the argument; tChara must
		// be non-null.
		int idx	= list_Character.FindIndex( delegate( ScriptResourceChara tItem ) { return tItem.Id == tChara.Id; } );
		
		if( idx >= 0 )
		{
			return list_Character[ idx ];
		}
		
		return null;
	}

	//-------------------------------------------------------------------------
	public ScriptResourceChara	GetCharacter( int tIndex )
	{
		// There is no bounds check here, so the caller must pass an index within list_Character.
		return list_Character[ tIndex ];
	}
	
	public ScriptResourceChara	GetCharacter( string tName )
	{
		// Tries Name, then the no-space, half-width-space and full-width-space display names, each
		// across the whole list. A match on an earlier form wins even if another entry matches a
		// later form.
		ScriptResourceChara	ret	= list_Character.Find( delegate( ScriptResourceChara tItem ) { return tItem.Name == tName; } );
		
		if( ret == null )
		{
			ret	= list_Character.Find( delegate( ScriptResourceChara tItem ) { return tItem.DisplayNameNonSpace == tName; } );
			
			if( ret == null )
			{
				ret	= list_Character.Find( delegate( ScriptResourceChara tItem ) { return tItem.DisplayNameHalfSpace == tName; } );
				if( ret == null )
				{
					ret = list_Character.Find( delegate( ScriptResourceChara tItem ) { return tItem.DisplayNameFullSpace == tName; } );
				}
			}
		}
		
		return ret;
	}

	//-----------------------------------------------------------------------
	public string	GetCharacterDisplayName( string tCharaName )
	{
		// Only Name is compared here, not the display-name variants; an unknown name yields an
		// empty string.
		ScriptResourceChara r = list_Character.Find( delegate( ScriptResourceChara tItem ) { return tItem.Name == tCharaName; } );
		
		if( r != null )
		{
			return r.DisplayName;
		}
		
		return	string.Empty;
	}
	
	//----------------------------------------------------------------------
	public List<string>	GetCharacterDisplayNameList()
	{
		// One display name per character in list order, so positions line up with
		// GetCharacter(int).
		List<string> list = new List<string>();
		
		foreach( ScriptResourceChara r in list_Character )
		{
			list.Add( r.DisplayName );
		}
		
		return list;
	}
	
	//-------------------------------------------------------------------------
	public ScriptResourceStill	GetStill( string tName )
	{
		ScriptResourceStill	ret	= list_Still.Find( delegate( ScriptResourceStill tItem ) { return tItem.Name == tName; } );

		if( ret == null )
		{
			// Falls back to the file stem, as for backgrounds.
			ret	= list_Still.Find( delegate( ScriptResourceStill tItem ) { return tItem.FileNameOnly == tName; } );
		}
		
		return ret;
	}
	
	//-------------------------------------------------------------------------
	public ScriptResourceStill	GetStill( int tIndex )
	{
		// Same bounds-checked pattern: invalid indexes give null.
		if( tIndex >= 0 && tIndex < list_Still.Count )
		{
			return list_Still[ tIndex ];
		}
		
		return null;
	}
	
	//-------------------------------------------------------------------------
	public ScriptResourceBGM	GetBGM( string tName )
	{
		ScriptResourceBGM	ret	= list_BGM.Find( delegate( ScriptResourceBGM tItem ) { return tItem.Name == tName; } );

		if( ret == null )
		{
			// File-stem fallback, so scripts may name BGM by Name or by file name without
			// extension.
			ret	= list_BGM.Find( delegate( ScriptResourceBGM tItem ) { return tItem.FileNameOnly == tName; } );
		}
		
		return ret;
	}
	
	//-------------------------------------------------------------------------
	public ScriptResourceBGM	GetBGM( int tIndex )
	{
		if( tIndex >= 0 && tIndex < list_BGM.Count )
		{
			return list_BGM[ tIndex ];
		}
		
		return null;
	}

	//-------------------------------------------------------------------------
	public ScriptResourceVoice	GetVoice( string tName )
	{
		ScriptResourceVoice	ret	= list_Voice.Find( delegate( ScriptResourceVoice tItem ) { return tItem.Name == tName; } );

		if( ret == null )
		{
			// Voice commands look clips up through this by the command's name.
			ret	= list_Voice.Find( delegate( ScriptResourceVoice tItem ) { return tItem.FileNameOnly == tName; } );
		}
		
		return ret;
	}
	
	//-------------------------------------------------------------------------
	public ScriptResourceVoice	GetVoice( int tIndex )
	{
		if( tIndex >= 0 && tIndex < list_Voice.Count )
		{
			return list_Voice[ tIndex ];
		}
		
		return null;
	}

	//-------------------------------------------------------------------------
	public ScriptResourceSE	GetSE( string tName )
	{
		ScriptResourceSE	ret	= list_SE.Find( delegate( ScriptResourceSE tItem ) { return tItem.Name == tName; } );

		if( ret == null )
		{
			// Sound effect commands resolve through this.
			ret	= list_SE.Find( delegate( ScriptResourceSE tItem ) { return tItem.FileNameOnly == tName; } );
		}
		
		return ret;
	}
	//-------------------------------------------------------------------------
	public ScriptResourceSE	GetSE( int tIndex )
	{
		if( tIndex >= 0 && tIndex < list_SE.Count )
		{
			return list_SE[ tIndex ];
		}
		
		return null;
	}
	
	//-------------------------------------------------------------------------
	public ScriptResourceMovie	GetMovie( string tName )
	{
		ScriptResourceMovie	ret	= list_Movie.Find( delegate( ScriptResourceMovie tItem ) { return tItem.Name == tName; } );

		if( ret == null )
		{
			// File-stem fallback, as for the other kinds.
			ret	= list_Movie.Find( delegate( ScriptResourceMovie tItem ) { return tItem.FileNameOnly == tName; } );
		}
		
		return ret;
	}
	//-------------------------------------------------------------------------
	public ScriptResourceMovie	GetMovie( int tIndex )
	{
		if( tIndex >= 0 && tIndex < list_Movie.Count )
		{
			return list_Movie[ tIndex ];
		}
		
		return null;
	}
	
	//-------------------------------------------------------------------------
	public static IEnumerator	Load( ScriptResources[] tData, bool tIsCache = true )
	{
		string name = "ScriptResources";
		
		// A cache hit returns immediately even when tIsCache is false.
		if( m_Cache.ContainsKey( name ) == true )
		{
			if( tData != null && tData.Length > 0 )
			{
				tData[0]	= m_Cache[ name ];
			}
		
			yield break;
		}
		
		object[]	data	= new object[1];

		yield return Applications.Instance.StartCoroutine( XMLSerialize.LoadResources( name, typeof(ScriptResources), data ) );
		
		// Unlike SceneData.Load, caching is on by default here.
		if( tIsCache == true && m_Cache.ContainsKey( name ) == false )
		{
			m_Cache.Add( name, data[0] as ScriptResources );
		}
		
		if( tData != null && tData.Length > 0 )
		{
			// The "as" cast leaves null in tData[0] if the loader produced something other than a
			// ScriptResources.
			tData[0]	= data[0] as ScriptResources;
		}
	}
}
}
//	EOF
