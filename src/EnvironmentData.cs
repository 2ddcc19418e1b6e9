namespace EnvironmentData
{
    public enum GAME_MODE { _2D, _3D }
    public enum FollowType { Waypoint, Line, Guide }
    public enum LoopType { Once, Once_Destroy, Loop, Cycle, Pingpong }
}
