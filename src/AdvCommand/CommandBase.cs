using ADVGameEditorScript;

namespace AdvCommand
{
	public class CommandBase
	{
		public enum eAction
		{
			NONE = -1,
			SHOW = 0,
			HIDE,
			FADE_IN,
			FADE_OUT,
			CROSS_FADE,
			QUAKE,
			MOVE,
			L_MOVE,
			R_MOVE,
			PLAY,
			STOP,
			FADE_FLASH
		};
		
		/// <summary>
		/// Result of SetSaveDataInfo: PLAY means call again next frame; YES means restored; NO
		/// means nothing was applied; RETRY means the resource was missing (the caller treats it
		/// like NO).
		/// </summary>
		public enum eSaveInfoState
		{
			PLAY = 0,
			YES,
			NO,
			RETRY,
		};
		
		public CommandBase()
		{	
		}
		
		public virtual void Init(AdvControllerState AdvCntlState)
		{
		}
		
		public virtual bool Run(AdvControllerState AdvCntlState)
		{
			return true;
		}
		
		public virtual bool End(AdvControllerState AdvCntlState)
		{
			// Resets the shared controller state. Every command reaches this from its end state,
			// so the next command starts again from state 0.
			AdvCntlState.Reset();
			return true;
		}
		
		public virtual void ScreenClick(AdvControllerState AdvCntlState)
		{
		}
		
		public virtual eSaveInfoState SetSaveDataInfo(AdvControllerState AdvCntlState, int tIndex, string tBeforeType)
		{
			return eSaveInfoState.NO;
		}
	}
}
