using UnityEngine;
using System.Collections;

public class AdvSaveCaptureManager : MonoBehaviour
{
	Texture2D t1;
	public byte[] m_Bytes = null;	// セーブデータ用
	
	private bool m_bEnd = false;
	public bool bEnd{ get { return m_bEnd; }}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

    void OnDestroy()
    {
		DestroyTexture();
	}

	public void DestroyTexture()
	{
		if (t1 != null)
		{
			Destroy(t1);
			t1 = null;
		}
	}
	
	public IEnumerator SaveCapture()
	{
		// 前回生成したのがあったら削除する
		if (t1 != null)
		{
			Destroy(t1);
			t1 = null;
		}

		m_bEnd = false;
		yield return new WaitForEndOfFrame();
		
		int w1 = Screen.width;
		int h1 = Screen.height;
		
	    t1 = new Texture2D(w1, h1, TextureFormat.ARGB32, false);
	    t1.ReadPixels(new Rect(0, 0, w1, h1), 0, 0);
	   	t1.Apply();
		
		int w2 = w1 / 4;
		int h2 = h1 / 4;
		
		Color32[] ca1 = t1.GetPixels32();
		Color32[] ca2 = new Color32[w2 * h2];
		
		int p1 = 0;
		int p2 = 0;
		for (int y = 0; y < h2; y++)
		{
			int pb = p1;
			for (int x = 0; x < w2; x++)
			{
				ca2[p2] = ca1[p1];
				p1 += 4;
				p2++;
			}
			p1 = pb;
			p1 += w1 * 4;
		}
		
		for (int i = 0; i < ca2.Length; i++)
		{
			ca2[i].a = 255;
		}
		
		// サイズを小さくする
		Texture2D t2 = new Texture2D(w2, h2, TextureFormat.ARGB32, false);
		t2.SetPixels32(ca2);
		t2.Apply();
		m_Bytes = t2.EncodeToPNG();
		Destroy(t2);
		Destroy(t1);
		yield return new WaitForEndOfFrame();
		m_bEnd = true;
	}

	// オートセーブ用
	public void AutoSaveCapture()
	{
		StartCoroutine(SaveCapture());
	}


	public void SaveCaptureSave(string strFileName)
	{
		if (m_Bytes != null)
		{
			string strPath = StaticDataURL.GetDataFolderPath() + strFileName;
			System.IO.File.WriteAllBytes(strPath, m_Bytes);
#if UNITY_EDITOR
			Debug.Log("セーブ:" + m_Bytes.Length.ToString() + " " + strFileName);
#endif
		}
	}
}
