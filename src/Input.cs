/*
 * Reads the keyboard and mouse once per frame as a GameComponent and keeps the current and
 * previous snapshots in static fields. Any class can query input through the static methods
 * without holding the component. The Down and Up methods compare the two snapshots to report a
 * change in the latest sample, and GetKey and GetButton report only the current state. Game1 calls
 * GameManager.Update before base.Update, which runs this component's Update. Game logic therefore
 * reads the snapshots taken during the previous frame's base.Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LudumDare41
{
    public class Input : GameComponent
    {
        /// <summary>
        /// Static, so every caller shares the same four snapshots.
        /// </summary>
        private static KeyboardState _keyboardState;
        private static KeyboardState _lastKeyboardState;
        private static MouseState _mouseState;
        private static MouseState _lastMouseState;

        public static KeyboardState KeyboardState { get { return _keyboardState; } }
        public static KeyboardState LastKeyboardState { get { return _lastKeyboardState; } }
        public static MouseState MouseState { get { return _mouseState; } }
        public static MouseState LastMouseState { get { return _lastMouseState; } }

        public static Point MousePosition {  get { return _mouseState.Position; } }

        public Input(Game game) : base(game)
        {
        }

        public override void Initialize()
        {
            // The previous snapshots still hold the default state here, with no keys or buttons
            // down. A key already held at startup therefore reports GetKeyDown as true during the
            // first game update.
            _lastKeyboardState = _keyboardState;
            _lastMouseState = _mouseState;
            _keyboardState = Keyboard.GetState();
            _mouseState = Mouse.GetState();
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // The current snapshots move into the previous ones before fresh state is read.
            // Reversing the order would make both snapshots equal and every Down or Up query
            // false.
            _lastKeyboardState = _keyboardState;
            _lastMouseState = _mouseState;
            _keyboardState = Keyboard.GetState();
            _mouseState = Mouse.GetState();
            base.Update(gameTime);
        }

        public static bool GetKeyUp(Keys key)
        {
            // True only in the one sample where the key changes from down to up; holding the key
            // or leaving it up gives false.
            return _keyboardState.IsKeyUp(key) && _lastKeyboardState.IsKeyDown(key);
        }

        public static bool GetKeyDown(Keys key)
        {
            // Unlike GetKey, this is true for a single sample per press, which keeps actions like
            // pausing from repeating while the key is held.
            return _keyboardState.IsKeyDown(key) && _lastKeyboardState.IsKeyUp(key);
        }

        public static bool GetKey(Keys key)
        {
            return _keyboardState.IsKeyDown(key);
        }

        public static bool GetButtonDown(int button)
        {
            // Buttons are numbered 0 left, 1 right, 2 middle, 3 XButton1 and 4 XButton2. Numbers
            // above 4 return false here, and negative numbers return false through the default
            // case.
            if (button > 4)
                return false;

            switch (button)
            {
                case 0:
                    return _mouseState.LeftButton == ButtonState.Pressed && _lastMouseState.LeftButton == ButtonState.Released;
                case 1:
                    return _mouseState.RightButton == ButtonState.Pressed && _lastMouseState.RightButton == ButtonState.Released;
                case 2:
                    return _mouseState.MiddleButton == ButtonState.Pressed && _lastMouseState.MiddleButton == ButtonState.Released;
                case 3:
                    return _mouseState.XButton1 == ButtonState.Pressed && _lastMouseState.XButton1 == ButtonState.Released;
                case 4:
                    return _mouseState.XButton2 == ButtonState.Pressed && _lastMouseState.XButton2 == ButtonState.Released;
                default:
                    return false;
            }
        }

        public static bool GetButtonUp(int button)
        {
            if (button > 4)
                return false;

            switch (button)
            {
                case 0:
                    return _mouseState.LeftButton == ButtonState.Released && _lastMouseState.LeftButton == ButtonState.Pressed;
                case 1:
                    return _mouseState.RightButton == ButtonState.Released && _lastMouseState.RightButton == ButtonState.Pressed;
                case 2:
                    return _mouseState.MiddleButton == ButtonState.Released && _lastMouseState.MiddleButton == ButtonState.Pressed;
                case 3:
                    return _mouseState.XButton1 == ButtonState.Released && _lastMouseState.XButton1 == ButtonState.Pressed;
                case 4:
                    return _mouseState.XButton2 == ButtonState.Released && _lastMouseState.XButton2 == ButtonState.Pressed;
                default:
                    return false;
            }
        }

        public static bool GetButton(int button)
        {
            if (button > 4)
                return false;

            switch (button)
            {
                case 0:
                    return _mouseState.LeftButton == ButtonState.Pressed;
                case 1:
                    return _mouseState.RightButton == ButtonState.Pressed;
                case 2:
                    return _mouseState.MiddleButton == ButtonState.Pressed;
                case 3:
                    return _mouseState.XButton1 == ButtonState.Pressed;
                case 4:
                    return _mouseState.XButton2 == ButtonState.Pressed;
                default:
                    return false;
            }
        }

        public static int GetMouseWheelDelta()
        {
            // ScrollWheelValue is a running total, so the difference is this sample's movement;
            // for example, 360 before and 480 now gives 120. On the first frame the previous total
            // is zero, so the whole current total is returned.
            return _mouseState.ScrollWheelValue - _lastMouseState.ScrollWheelValue;
        }
    }
}
