/*
 * Drops immediate and sequential effects registered between StartDataRecovery and EndDataRecovery
 * instead of queuing them, so nothing issued during data recovery is played later.
 */
namespace Wizard.Battle.View.Vfx
{	
	/// <summary>
	/// リカバリ中に発行されたエフェクトを演出しないようにするためのVFXマネージャ
	/// </summary>
	public class RecoveryVfxMgr : VfxMgr
	{
		private bool m_isRecovering;

		public RecoveryVfxMgr( )
		{
		}
		
		public override void RegisterImmediateVfx<T>( T vfx )
		{
			if( m_isRecovering ) {
				return;
			}
			
			base.RegisterImmediateVfx( vfx );
		}
		
		public override void RegisterSequentialVfx<T>( T vfx )
		{
			if( m_isRecovering ) {
				return;
			}
			
			base.RegisterSequentialVfx( vfx );
		}

		public void StartDataRecovery()
		{
			m_isRecovering = true;
		}

		public void EndDataRecovery()
		{
			m_isRecovering = false;
		}
	}
}
