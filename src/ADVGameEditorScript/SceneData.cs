/*
 * Holds one scene's chapter and scene numbers, display names and ordered command list, and loads a
 * scene as a coroutine from an XML resource named like "Chapter001_Scene002". Because an iterator
 * cannot return a value, the loaded object is handed back through element 0 of the caller's array.
 * Load checks a static cache first and returns at once on a hit. Only loads made with tIsCache
 * true add to that cache, which lives until ClearCache empties it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace ADVGameEditorScript
{
public class SceneData
{
	public int			ChapterId;
	public int			SceneId;
	public string		JapaneseChapterName;
	public string		JapaneseSceneName;
	public List<CommandBase>	CommandList = new List<CommandBase>();
	
	private static Dictionary<string, SceneData>	m_Cache = new Dictionary<string, SceneData>();

	//------------------------------------------------------------------------------
	public int		CommandNum	{get{return CommandList.Count;}}
	/// <summary>
	/// The "D3" format pads to three digits, so ChapterId 7 gives "Chapter007", and with SceneId 12
	/// FileName becomes "Chapter007_Scene012.xml".
	/// </summary>
	public string	ChapterName	{get{ return "Chapter" + ChapterId.ToString( "D3" ); }}
	public string	SceneName	{get{ return "Scene" + SceneId.ToString( "D3" ); }}
	public string	FileName	{get{ return ChapterName + "_" + SceneName + ".xml"; }}

	//------------------------------------------------------------------------------
	public CommandBase	GetCommand( int tIndex )
	{
		return CommandList[ tIndex ];
	}

	//------------------------------------------------------------------------------
	public static IEnumerator	Load( int tChapterNo, int tSceneNo, SceneData[] tData, bool tIsCache = false )
	{
		// Builds the same key as ChapterName + "_" + SceneName without ".xml", so cache keys and
		// resource names line up.
		string name = "Chapter" + tChapterNo.ToString( "D3" ) + "_Scene" + tSceneNo.ToString( "D3" );
		
		if( m_Cache.ContainsKey( name ) == true )
		{
			if( tData != null && tData.Length > 0 )
			{
				tData[0]	= m_Cache[ name ];
			}
		
			yield break;
		}

		object[]	data	= new object[1];
		
		// Suspends until the XML loader finishes, which is expected to put the deserialized object
		// in data[0].
		yield return Applications.Instance.StartCoroutine( XMLSerialize.LoadResources( name, typeof(SceneData), data ) );

		if( tIsCache == true && m_Cache.ContainsKey( name ) == false )
		{
			// The "as" cast yields null when data[0] is not a SceneData, and that null would be
			// cached under the key too.
			m_Cache.Add( name, data[0] as SceneData );
		}
		
		if( tData != null && tData.Length > 0 )
		{
			tData[0]	= data[0] as SceneData;
		}

	}

	//-----------------------------------------------------------------------------
	public static void	ClearCache()
	{
		m_Cache.Clear();
	}
}
}
//	EOF
