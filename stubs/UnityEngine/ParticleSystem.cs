// Stand-in for Unity's ParticleSystem: playback, emission and particle lifetimes advance with game time; nothing is drawn.
// With its collision module on, each physics step in which it emitted sends OnParticleCollision(its GameObject) once to each collider on
// its collision layers that its particles reach: within its shape's radius along its forward, up to start speed x start lifetime.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private float durationValue = 5f;
        private bool loopValue = true;
        private bool prewarmValue;
        private MinMaxCurve startLifetimeValue = 5f;
        private MinMaxCurve startSizeValue = 1f;
        private MinMaxCurve startSpeedValue = 5f;
        private MinMaxGradient startColorValue = Color.white;
        private float simulationSpeedValue = 1f;
        private int maxParticlesValue = 1000;
        private bool emissionEnabled = true;
        private MinMaxCurve rateOverTimeValue = 10f;
        private float shapeRadius = 1f;
        private bool collisionEnabled;
        private int collidesWithValue = ~0;
        private int emitted;
        private int collided;
        private static readonly List<ParticleSystem> colliding = new List<ParticleSystem>();

        private bool playing;
        private bool paused;
        private float playTime;
        private float clock;
        private float lastTime = -1f;
        private float emitDebt;
        private List<float> deaths = new List<float>();

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public ShapeModule shape => new ShapeModule(this);

        public CollisionModule collision => new CollisionModule(this);

        public bool isPlaying => Advance() && playing && !paused;

        public bool isPaused => Advance() && paused;

        public bool isStopped => Advance() && !playing && deaths.Count == 0;

        public bool isEmitting => isPlaying && emissionEnabled;

        public int particleCount => Advance() ? deaths.Count : 0;

        public float time => Advance() && loopValue ? playTime % durationValue : Math.Min(playTime, durationValue);

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.Advance() && (system.playing || system.deaths.Count > 0))
                {
                    return true;
                }
            }
            return false;
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.Advance();
                if (!system.playing)
                {
                    system.playTime = 0f;
                    system.emitDebt = 0f;
                }
                system.playing = true;
                system.paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.Advance();
                system.paused = system.playing || system.deaths.Count > 0;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.Advance();
                system.playing = false;
                system.paused = false;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.Advance();
                system.deaths.Clear();
            }
        }

        public void Emit(int count)
        {
            Advance();
            Spawn(count);
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        private void Spawn(int count)
        {
            for (int i = 0; i < count && deaths.Count < maxParticlesValue; i++)
            {
                deaths.Add(clock + startLifetimeValue.Pick());
                emitted++;
            }
        }

        private static void Collide()
        {
            colliding.RemoveAll(system => system == null);
            foreach (ParticleSystem system in colliding.ToArray())
            {
                if (!system.collisionEnabled || !system.gameObject.activeInHierarchy || !system.Advance() || system.emitted == system.collided)
                {
                    continue;
                }
                system.collided = system.emitted;
                Transform t = system.transform;
                float range = system.startSpeedValue.constantMax * system.startLifetimeValue.constantMax;
                foreach (RaycastHit hit in Physics.SphereCastAll(t.position, system.shapeRadius, t.forward, range, system.collidesWithValue, QueryTriggerInteraction.Collide))
                {
                    hit.collider.SendMessage("OnParticleCollision", system.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // Brings the simulation up to the current game time; always true, so that getters can chain it.
        private bool Advance()
        {
            float now = Time.time;
            float dt = lastTime < 0f || paused ? 0f : (now - lastTime) * simulationSpeedValue;
            lastTime = now;
            if (dt <= 0f)
            {
                return true;
            }
            clock += dt;
            if (playing)
            {
                float active = loopValue ? dt : Math.Max(0f, Math.Min(dt, durationValue - playTime));
                if (emissionEnabled)
                {
                    emitDebt += rateOverTimeValue.Pick() * active;
                    int count = (int)emitDebt;
                    emitDebt -= count;
                    Spawn(count);
                }
                playTime += dt;
                if (!loopValue && playTime >= durationValue)
                {
                    playing = false;
                }
            }
            deaths.RemoveAll(death => death <= clock);
            return true;
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration { get => system.durationValue; set => system.durationValue = Math.Max(0.05f, value); }

            public bool loop { get => system.loopValue; set => system.loopValue = value; }

            public bool prewarm { get => system.prewarmValue; set => system.prewarmValue = value; }

            public MinMaxCurve startLifetime { get => system.startLifetimeValue; set => system.startLifetimeValue = value; }

            public MinMaxCurve startSize { get => system.startSizeValue; set => system.startSizeValue = value; }

            public MinMaxCurve startSpeed { get => system.startSpeedValue; set => system.startSpeedValue = value; }

            public MinMaxGradient startColor { get => system.startColorValue; set => system.startColorValue = value; }

            public float simulationSpeed { get => system.simulationSpeedValue; set => system.simulationSpeedValue = value; }

            public int maxParticles { get => system.maxParticlesValue; set => system.maxParticlesValue = Math.Max(0, value); }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }

            public MinMaxCurve rateOverTime { get => system.rateOverTimeValue; set => system.rateOverTimeValue = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float radius { get => system.shapeRadius; set => system.shapeRadius = value; }
        }

        public struct CollisionModule
        {
            private readonly ParticleSystem system;

            internal CollisionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.collisionEnabled;
                set
                {
                    system.collisionEnabled = value;
                    if (value && !colliding.Contains(system))
                    {
                        if (colliding.Count == 0)
                        {
                            Engine.FixedStepDone -= Collide;
                            Engine.FixedStepDone += Collide;
                        }
                        colliding.Add(system);
                    }
                }
            }

            public LayerMask collidesWith { get => system.collidesWithValue; set => system.collidesWithValue = value; }
        }

        public struct MinMaxCurve
        {
            private static readonly System.Random spread = new System.Random(1);

            public MinMaxCurve(float constant)
            {
                constantMin = constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constantMin { get; set; }

            public float constantMax { get; set; }

            public float constant { get => constantMax; set => constantMin = constantMax = value; }

            internal float Pick() => constantMin == constantMax ? constantMax : Mathf.Lerp(constantMin, constantMax, (float)spread.NextDouble());

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                colorMin = colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }

            public Color colorMin { get; set; }

            public Color colorMax { get; set; }

            public Color color { get => colorMax; set => colorMin = colorMax = value; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
