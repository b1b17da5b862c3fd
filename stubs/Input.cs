// Stand-in for the engine's Input System: the mouse and keyboard that the host presses.
// A press lasts one frame: the "this frame" flags clear at the frame's end.
namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        public bool wasPressedThisFrame { get; private set; }

        public bool wasReleasedThisFrame { get; private set; }

        public void Press() => wasPressedThisFrame = true;

        public void Release() => wasReleasedThisFrame = true;

        internal void EndFrame() => wasPressedThisFrame = wasReleasedThisFrame = false;
    }

    public class Vector2Control
    {
        private Vector2 _value;

        public Vector2 ReadValue() => _value;

        public void Set(Vector2 value) => _value = value;
    }

    public class Mouse
    {
        public static Mouse current { get; internal set; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();

        public ButtonControl leftButton { get; } = new ButtonControl();

        internal void EndFrame() => leftButton.EndFrame();
    }

    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new Keyboard();

        public ButtonControl anyKey { get; } = new ButtonControl();

        public ButtonControl escapeKey { get; } = new ButtonControl();

        internal void EndFrame()
        {
            anyKey.EndFrame();
            escapeKey.EndFrame();
        }
    }
}
