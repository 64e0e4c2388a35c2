/*
 * Completes itself immediately when run and does nothing else.
 */
namespace Pirates.Tutorial
{
    public sealed class TutorialStep29 : TutorialAction
    {
        public TutorialStep29() { }

        public override bool Do()
        {
            Complete(true);
            return true;
        }
    }
}
