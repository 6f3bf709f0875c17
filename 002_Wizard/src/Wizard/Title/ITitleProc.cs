/*
 * Declares a title screen step that is started, then polled until finished or canceled.
 */
namespace Wizard.Title
{
    public interface ITitleProc
    {
        bool IsFinished { get; }
        //取消されたかどうか（今いる場所から1個しか戻れないので再度Startして対処する）
        bool IsCanceled { get; }

        void Start();
    }
}
