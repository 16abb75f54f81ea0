namespace Game
{
    /// <summary>
    /// Contact phases as CollisionListener reports collisions.
    /// </summary>
    public static class CollisionMode
    {
        public const int Enter = CollisionListener.K_ON_COLLISION_ENTER;
        public const int Exit = CollisionListener.K_ON_COLLISION_EXIT;
        public const int Stay = CollisionListener.K_ON_COLLISION_STAY;
    }
}
