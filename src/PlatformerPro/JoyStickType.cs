namespace PlatformerPro
{
    /// <summary>Joystick direction; nottouch is 0, the value MobielInput starts from.</summary>
    public enum JoyStickType { nottouch, none, up, upright, right, downright, down, downleft, left, upleft }
}
