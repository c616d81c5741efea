/*
 * Plain data pairing a SceneID with a FadeManager camera depth value.
 */
using UnityEngine;

public class SceneJumpInfo {
	
	public SceneID m_iD;
	public FadeManager.eCameraDepth eDepth;
}
