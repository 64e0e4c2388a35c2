/*
 * Pairs a window id with the data to open it with; both fields are public and mutable.
 */
namespace Pirates.Managers
{
    public class PathWindow
    {
        public WindowId Id;
        public WindowData data;

        public PathWindow()
        {
        }

        public PathWindow(WindowId id, WindowData data)
        {
            Id = id;
            this.data = data;
        }
    }
}
