/*
 * Keeps a list of named integer parameters, each with a current value and a default, and looks
 * them up by a linear name search. Add appends without checking for duplicates, so name lookups
 * always reach the earliest entry with that name. AddParam changes a value and clamps it to
 * PARAM_MIN..PARAM_MAX. InitParam and ClearParam reset values to their defaults. Load is a
 * coroutine that deserializes the "UserParameter" resource through XMLSerialize.LoadResources and
 * hands the result back in the first slot of the caller's array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ADVGameEditor;
using ADVGameEditorScript;

namespace ADVGameEditor
{
	public class UserParamManager
	{
		public const int PARAM_MAX = 128;			//パラメータ最大値
		public const int	PARAM_MIN = -128;		//パラメータ最小値

		//パラメータ設定
		public List<UserParameter> list_Parameter = new List<UserParameter>();

		/// <summary>
		/// List.Find returns the first parameter whose Name equals tName, or null when none
		/// matches.
		/// </summary>
		public UserParameter GetUserParameter( string tName )
		{
			return list_Parameter.Find(delegate (UserParameter tItem)
                    {
                        return tItem.Name == tName;
                    }
					);
		}

		/// <summary>
		/// An unknown name returns 0, which looks the same as a parameter whose value is 0.
		/// </summary>
		public int GetParam( string tName )
		{
			UserParameter tTarget = GetUserParameter(tName);
			if( tTarget != null )
			{
				return tTarget.Param;
			}
			return 0;
		}

		/// <summary>
		/// The default is stored without clamping, so a default outside -128..128 is kept until the
		/// first AddParam call.
		/// </summary>
		public UserParameter Add( string tName, int tDefault = 0 )
		{
			UserParameter tTarget = new UserParameter();
			tTarget.Name = tName;
			tTarget.defaultParam = tDefault;
			tTarget.Param = tDefault;
			list_Parameter.Add(tTarget);
			return tTarget;
		}

		public void Delete( string tName )
		{
			UserParameter tTarget = GetUserParameter(tName);
			if( tTarget != null )
			{
				Delete(tTarget);
			}
		}

		public void Delete( UserParameter tParam )
		{
			list_Parameter.Remove(tParam);
		}

        /// <summary>
        /// Unknown names are ignored. Example: with Param 120, AddParam(name, 20) gives 140, which
        /// is clamped to 128, and with Param -100, AddParam(name, -50) gives -150, which becomes
        /// -128.
        /// </summary>
        public void AddParam( string tName, int tValue )
        {
			UserParameter tTarget = GetUserParameter(tName);
			if( tTarget != null )
			{
				tTarget.Param += tValue;
				//値 = パラメータ最大値以上だったら値をパラメータ最大値で固定
				if(tTarget.Param > UserParamManager.PARAM_MAX)
				{
					tTarget.Param = UserParamManager.PARAM_MAX;
				}
				//値 = パラメータ最小値以下だったら値をパラメータ最小値で固定
				if(tTarget.Param < UserParamManager.PARAM_MIN)
				{
					tTarget.Param = UserParamManager.PARAM_MIN;
				}
			}
		}

		public void InitParam( string tName )
		{
			UserParameter tTarget = GetUserParameter(tName);
			if( tTarget != null )
			{
				tTarget.Param = tTarget.defaultParam;
			}
		}

		public void ClearParam()
		{
			foreach( UserParameter tParam in list_Parameter )
			{
				tParam.Param = tParam.defaultParam;
			}
		}

		/// <summary>
		/// A coroutine cannot return a value, so the result goes into tData[0]. If the resource is
		/// missing, LoadResources leaves its slot null and tData[0] is set to null.
		/// </summary>
		public static IEnumerator Load(UserParamManager[] tData, bool tIsCache = true )
		{
			string tName = "UserParameter";
			object[] tObject = new object[1];
			yield return Applications.Instance.StartCoroutine(XMLSerialize.LoadResources( tName, typeof( UserParamManager ), tObject ));
			
			if( tData != null && tData.Length > 0 )
			{
				tData[0] = tObject[0] as UserParamManager;
			}			
		}
	}
	public class UserParameter
	{
		private string _name;
		public int Param;
		public int defaultParam;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
	}
}
