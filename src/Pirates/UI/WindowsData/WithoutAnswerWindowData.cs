/*
 * Carries the chain id that WithoutAnswerWindowMediator requests when it is shown.
 */
using System;
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    internal class WithoutAnswerWindowData : WindowData
    {
        public Int64 Id { get; set; }

        public WithoutAnswerWindowData(Int64 id)
        {
            Id = id;
        }
    }
}
