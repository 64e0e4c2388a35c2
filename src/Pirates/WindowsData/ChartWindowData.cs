/*
 * Window data carrying one long id for the chart window.
 */
using Pirates.Managers;

namespace Pirates.WindowsData
{
    public class ChartWindowData: WindowData{

        #region Methods

        public long id { get; set; }
        #endregion
    }
}
