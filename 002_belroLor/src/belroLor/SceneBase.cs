namespace belroLor
{
    /// <summary>
    /// 场景基类
    /// </summary>
    public abstract class SceneBase
    {
        public abstract void init();

        public abstract void update();

        public abstract void dispose();
    }
}
