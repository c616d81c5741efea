// Small stand-in for the NGUI kit's TypewriterEffect: reveals the text of the UILabel on its own
// GameObject a character at a time, charsPerSecond per second of unscaled game time (NGUI's typewriter
// ignores Time.timeScale; the game raises charsPerSecond itself in skip mode), a BBCode tag at once.
// While revealing, the label's text is the part shown so far. It starts over when it is enabled and
// on ResetToBeginning, on the text the label has then.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	UILabel mLabel;
	string mFullText = "";
	int mCurrentOffset;
	float mTime;
	float mNextChar;
	bool mActive;
	bool mReset = true;

	// True while text is still being revealed.
	public bool isActive
	{
		get { return mActive; }
	}

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	// Starts revealing the label's current text from its first character, which shows at once.
	public void ResetToBeginning()
	{
		mReset = true;
		mActive = true;
		Update();
	}

	// Shows the whole text at once.
	public void Finish()
	{
		if (mActive)
		{
			mActive = false;
			if (!mReset)
			{
				mCurrentOffset = mFullText.Length;
				mLabel.text = mFullText;
			}
		}
	}

	void Update()
	{
		if (!mActive)
		{
			return;
		}
		if (mReset)
		{
			mReset = false;
			mLabel = GetComponent<UILabel>();
			mFullText = mLabel.text;
			mCurrentOffset = 0;
			mTime = 0f;
			mNextChar = 0f;
		}
		else
		{
			mTime += RealTime.deltaTime;
		}

		while (mCurrentOffset < mFullText.Length && mNextChar <= mTime)
		{
			int tag = NGUIText.SymbolLength(mFullText, mCurrentOffset);
			if (tag > 0)
			{
				mCurrentOffset += tag;
				continue;
			}
			mCurrentOffset++;
			mNextChar += 1f / charsPerSecond;
		}
		// A tag right after the shown part comes with it, so closing tags come with the last character.
		while (mCurrentOffset < mFullText.Length && NGUIText.SymbolLength(mFullText, mCurrentOffset) > 0)
		{
			mCurrentOffset += NGUIText.SymbolLength(mFullText, mCurrentOffset);
		}

		mLabel.text = mFullText.Substring(0, mCurrentOffset);
		if (mCurrentOffset >= mFullText.Length)
		{
			mActive = false;
		}
	}
}
