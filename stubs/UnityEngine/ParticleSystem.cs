// Stand-in for Unity's ParticleSystem: holds the main start colour and shape radius; no particles are simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private Color _startColor = Color.white;
        private float _radius = 1f;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        /// <summary>
        /// This stub's Play is empty and emits nothing; Unity's Play starts emission, and also in
        /// children when withChildren is true.
        /// </summary>
        public void Play(bool withChildren = true)
        {
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public Color startColor
            {
                get => _ps._startColor;
                set => _ps._startColor = value;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;

            internal ShapeModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public float radius
            {
                get => _ps._radius;
                set => _ps._radius = value;
            }
        }
    }
}
