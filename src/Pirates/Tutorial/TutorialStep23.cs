/*
 * Completes itself immediately when run and does nothing else.
 */
namespace Pirates.Tutorial
{
    public sealed class TutorialStep23 : TutorialAction
    {
        public TutorialStep23() { }

        public override bool Do()
        {
            Complete(true);
            return true;
        }
    }
}
