// Stand-in for Unity's UnityEngine.Physics2D and RaycastHit2D: gravity, circle/box contacts with their messages, ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        // Screen pixels per s²: Unity's 9.81 at 100 px per unit. Balls use gravityScale 8, so a
        // 1300 px drop takes about 0.6 s.
        public static Vector2 gravity = new Vector2(0f, -981f);

        private const int SubSteps = 4, VelocityIterations = 10, PositionIterations = 4;
        /// <summary>
        /// In this stub BounceThreshold is in pixels per second; Unity's default bounce threshold
        /// is 1 unit per second, which is 100 px at the scale noted above.
        /// </summary>
        private const float TouchMargin = 1f, Slop = 0.5f, BounceThreshold = 250f;

        private static readonly List<Collider2D> _colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        private static Dictionary<long, Pair> _touching = new Dictionary<long, Pair>();
        private static Dictionary<long, Pair> _pairs = new Dictionary<long, Pair>();

        private sealed class Body
        {
            public Rigidbody2D rb;
            public float px, py, vx, vy, invMass;
        }

        private sealed class Shape
        {
            public Collider2D c;
            public Body body;
            public float ox, oy, r, hx, hy, friction, bounce;
            public int id;
            public float X => body == null ? ox : body.px + ox;
            public float Y => body == null ? oy : body.py + oy;
        }

        // Two shapes that may touch (a is a circle); n points from b towards a.
        private sealed class Pair
        {
            public Shape a, b;
            public float w, nx, ny, gap, px, py, jn, jt, jn0, target, mu;
            public long key;
            public bool trigger, hit;
        }

        static Physics2D()
        {
            Player.Register(-50, Step);
            // After a reset only scene objects matter; dropped prefab templates are let go too.
            Player.Resetting += () =>
            {
                _touching.Clear();
                _pairs.Clear();
                _colliders.RemoveAll(c => c == null || !c.gameObject._inScene);
                _bodies.RemoveAll(b => b == null || !b.gameObject._inScene);
            };
        }

        internal static void Track(Collider2D c)
        {
            _colliders.Add(c);
        }

        internal static void Track(Rigidbody2D rb)
        {
            _bodies.Add(rb);
        }

        /// <summary>
        /// In this stub every live collider can be hit, whereas Unity's default mask skips the
        /// Ignore Raycast layer; the returned hit here carries only the collider and point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var hit = new RaycastHit2D();
            var len = MathF.Sqrt(Dot(direction, direction));
            var dir = len > 0 ? direction / len : new Vector2(0, 0);
            var best = float.PositiveInfinity;
            var bestCircle = false;
            foreach (var c in _colliders)
            {
                if (!Live(c) || !Measure(c, out var centre, out var r, out var half))
                {
                    continue;
                }
                var t = r >= 0 ? RayCircle(origin - centre, dir, r) : RayBox(origin - centre, dir, half);
                if (t < 0 || t > distance || t > best || (t == best && (bestCircle || r < 0)))
                {
                    continue;
                }
                best = t;
                bestCircle = r >= 0;
                hit.collider = c;
                hit.point = origin + dir * t;
            }
            return hit;
        }

        private static float RayCircle(Vector2 m, Vector2 d, float r)
        {
            var c = Dot(m, m) - r * r;
            if (c <= 0)
            {
                return 0;
            }
            var b = Dot(m, d);
            var disc = b * b - c;
            return b >= 0 || disc < 0 ? -1 : -b - MathF.Sqrt(disc);
        }

        private static float RayBox(Vector2 p, Vector2 d, Vector2 h)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            for (var i = 0; i < 2; i++)
            {
                float pi = i == 0 ? p.x : p.y, di = i == 0 ? d.x : d.y, hi = i == 0 ? h.x : h.y;
                if (MathF.Abs(di) < 1e-9f)
                {
                    if (MathF.Abs(pi) > hi)
                    {
                        return -1;
                    }
                    continue;
                }
                var t1 = (-hi - pi) / di;
                var t2 = (hi - pi) / di;
                tMin = MathF.Max(tMin, MathF.Min(t1, t2));
                tMax = MathF.Min(tMax, MathF.Max(t1, t2));
            }
            return tMin <= tMax ? tMin : -1;
        }

        private static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        private static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // World centre and size: r >= 0 for a circle, else the box half extents.
        private static bool Measure(Collider2D c, out Vector2 centre, out float r, out Vector2 half)
        {
            var t = c.transform;
            var s = t.lossyScale;
            var rt = t as RectTransform;
            centre = (Vector2)t.position;
            half = new Vector2(0, 0);
            r = -1;
            if (c is CircleCollider2D circle)
            {
                // In this stub a zero radius on a RectTransform object falls back to half its
                // width; Unity has no such fallback.
                var radius = circle.radius > 0 || rt == null ? circle.radius : rt.sizeDelta.x * 0.5f;
                r = radius * MathF.Abs(s.x);
                return true;
            }
            if (c is BoxCollider2D box)
            {
                var size = box.size;
                if (size.x == 0 && size.y == 0 && rt != null)
                {
                    var rect = rt.rect;
                    size = new Vector2(rect.width, rect.height);
                    centre += new Vector2(rect.center.x * s.x, rect.center.y * s.y);
                }
                // In this stub boxes stay axis-aligned and ignore the transform's rotation, unlike
                // Unity, where a BoxCollider2D turns with its transform.
                half = new Vector2(MathF.Abs(size.x * s.x) * 0.5f, MathF.Abs(size.y * s.y) * 0.5f);
                return true;
            }
            return false;
        }

        private static void Step()
        {
            // This stub runs once per frame with the frame's deltaTime, whereas Unity by default
            // steps 2D physics in FixedUpdate with Time.fixedDeltaTime.
            var dt = Time.deltaTime;
            if (dt <= 0)
            {
                return;
            }
            _colliders.RemoveAll(c => c == null);
            _bodies.RemoveAll(b => b == null);

            var bodyOf = new Dictionary<Rigidbody2D, Body>(ReferenceEqualityComparer.Instance);
            var bodies = new List<Body>();
            var maxSpeed = 0f;
            foreach (var rb in _bodies)
            {
                // In this stub kinematic bodies are left out, so their velocity never moves them
                // and their shapes act as static ones; in Unity a kinematic body moves by its
                // velocity.
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                var p = rb.transform.position;
                var b = new Body { rb = rb, px = p.x, py = p.y, vx = rb.velocity.x, vy = rb.velocity.y, invMass = 1f / (rb.mass > 0 ? rb.mass : 1f) };
                bodyOf[rb] = b;
                bodies.Add(b);
                float vx = b.vx + gravity.x * rb.gravityScale * dt, vy = b.vy + gravity.y * rb.gravityScale * dt;
                maxSpeed = MathF.Max(maxSpeed, MathF.Sqrt(vx * vx + vy * vy));
            }

            var shapes = new List<Shape>();
            foreach (var c in _colliders)
            {
                if (!Live(c) || !Measure(c, out var centre, out var r, out var half))
                {
                    continue;
                }
                var rb = c.GetComponentInParent<Rigidbody2D>();
                Body body = null;
                if (rb != null)
                {
                    bodyOf.TryGetValue(rb, out body);
                }
                // In this stub friction and bounce come only from the Rigidbody2D's material;
                // Unity lets a collider's own material override the body's.
                var mat = rb?.sharedMaterial;
                shapes.Add(new Shape
                {
                    c = c,
                    body = body,
                    ox = body == null ? centre.x : centre.x - body.px,
                    oy = body == null ? centre.y : centre.y - body.py,
                    r = r,
                    hx = half.x,
                    hy = half.y,
                    friction = mat != null ? mat.friction : 0.4f,
                    bounce = mat != null ? mat.bounciness : 0f,
                    id = c.GetInstanceID()
                });
            }

            // Pairs that can meet within this frame; sub-steps only re-measure these.
            var pairs = Candidates(shapes, 2f * maxSpeed * dt + 3f * TouchMargin);
            // As in Box2D, a bounce comes from the approach speed at the start of the frame (here only
            // on a new contact), so balls falling together onto the ground don't throw each other up.
            foreach (var c in pairs)
            {
                Gauge(c);
                RelativeVelocity(c, out var vx, out var vy);
                var vn = vx * c.nx + vy * c.ny;
                c.target = vn < -BounceThreshold && !_touching.ContainsKey(c.key) ? -MathF.Max(c.a.bounce, c.b.bounce) * vn : 0f;
            }
            var h = dt / SubSteps;
            var contacts = new List<Pair>();
            for (var s = 0; s < SubSteps; s++)
            {
                foreach (var b in bodies)
                {
                    b.vx += gravity.x * b.rb.gravityScale * h;
                    b.vy += gravity.y * b.rb.gravityScale * h;
                }
                Touching(pairs, contacts, 0f, true, true);
                foreach (var c in contacts)
                {
                    c.hit = true;
                }
                contacts.RemoveAll(c => c.trigger);
                SolveVelocities(contacts);
                foreach (var b in bodies)
                {
                    b.px += b.vx * h;
                    b.py += b.vy * h;
                }
                for (var i = 0; i < PositionIterations; i++)
                {
                    Touching(pairs, contacts, -Slop, false, false);
                    foreach (var c in contacts)
                    {
                        var k = (-c.gap - Slop) * 0.8f / c.w;
                        Push(c.a.body, c.nx * k, c.ny * k);
                        Push(c.b.body, -c.nx * k, -c.ny * k);
                    }
                }
            }

            // This stub simulates only position and linear velocity: bodies never rotate and
            // angular velocity is not touched, whereas Unity turns bodies under contact friction.
            foreach (var b in bodies)
            {
                var t = b.rb.transform;
                var p = t.position;
                if (p.x != b.px || p.y != b.py)
                {
                    t.position = new Vector3(b.px, b.py, p.z);
                }
                b.rb.velocity = new Vector2(b.vx, b.vy);
            }

            // Touching: met during a sub-step or close now; a pair already touching stays so up to a
            // wider gap, so resting neighbours don't flicker.
            var prev = _touching;
            _touching = new Dictionary<long, Pair>();
            foreach (var c in pairs)
            {
                var key = c.key;
                Gauge(c);
                if (c.hit || c.gap <= (c.trigger ? 0f : prev.ContainsKey(key) ? 3f * TouchMargin : TouchMargin))
                {
                    _touching[key] = c;
                }
            }
            foreach (var pair in prev)
            {
                if (!_touching.ContainsKey(pair.Key))
                {
                    Send("Exit", pair.Value);
                }
            }
            foreach (var pair in _touching)
            {
                // In this stub Stay is sent every frame while the pair counts as touching, because
                // bodies never sleep; Unity stops sending Stay for sleeping bodies.
                Send(prev.ContainsKey(pair.Key) ? "Stay" : "Enter", pair.Value);
            }
        }

        private static long Key(int a, int b) => a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;

        private static void Push(Body b, float dx, float dy)
        {
            if (b != null)
            {
                b.px += dx * b.invMass;
                b.py += dy * b.invMass;
            }
        }

        private static float InvMass(Shape s) => s.body == null ? 0f : s.body.invMass;

        // Shape pairs whose gap may reach maxGap this frame; last frame's impulses carry over.
        private static List<Pair> Candidates(List<Shape> shapes, float maxGap)
        {
            var pairs = new List<Pair>();
            var next = new Dictionary<long, Pair>();
            for (var i = 0; i < shapes.Count; i++)
            {
                for (var j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    var w = InvMass(a) + InvMass(b);
                    if (w <= 0 || (a.body != null && a.body == b.body))
                    {
                        continue;
                    }
                    if (a.r < 0)
                    {
                        (a, b) = (b, a);
                    }
                    float rx = (b.r >= 0 ? b.r : b.hx) + a.r + maxGap, ry = (b.r >= 0 ? b.r : b.hy) + a.r + maxGap;
                    // After the swap, a shape with r < 0 here means both shapes are boxes, so in
                    // this stub box-box pairs are dropped and boxes collide only with circles; in
                    // Unity boxes also collide with boxes.
                    if (a.r < 0 || MathF.Abs(a.X - b.X) > rx || MathF.Abs(a.Y - b.Y) > ry)
                    {
                        continue;
                    }
                    var p = new Pair { a = a, b = b, w = w, key = Key(a.id, b.id), trigger = a.c.isTrigger || b.c.isTrigger };
                    if (_pairs.TryGetValue(p.key, out var old))
                    {
                        p.jn = old.jn;
                        p.jt = old.jt;
                        p.jn0 = old.jn0;
                    }
                    pairs.Add(p);
                    next[p.key] = p;
                }
            }
            _pairs = next;
            return pairs;
        }

        // Measures the pairs and lists those with gap <= maxGap (triggers: overlapping, when wanted).
        private static void Touching(List<Pair> pairs, List<Pair> contacts, float maxGap, bool withTriggers, bool resetApart)
        {
            contacts.Clear();
            foreach (var p in pairs)
            {
                if (p.trigger && !withTriggers)
                {
                    continue;
                }
                Gauge(p);
                if (p.gap <= (p.trigger ? 0f : maxGap))
                {
                    contacts.Add(p);
                }
                else if (resetApart)
                {
                    p.jn = p.jt = 0;
                }
            }
        }

        private static void Gauge(Pair p)
        {
            if (p.b.r >= 0)
            {
                CircleCircle(p);
            }
            else
            {
                CircleBox(p);
            }
        }

        private static void CircleCircle(Pair p)
        {
            float bx = p.b.X, by = p.b.Y, dx = p.a.X - bx, dy = p.a.Y - by;
            var dist = MathF.Sqrt(dx * dx + dy * dy);
            p.nx = dist > 1e-4f ? dx / dist : 0f;
            p.ny = dist > 1e-4f ? dy / dist : 1f;
            p.gap = dist - p.a.r - p.b.r;
            p.px = bx + p.nx * p.b.r;
            p.py = by + p.ny * p.b.r;
        }

        private static void CircleBox(Pair p)
        {
            Shape a = p.a, b = p.b;
            float bx = b.X, by = b.Y, dx = a.X - bx, dy = a.Y - by;
            float qx = Math.Clamp(dx, -b.hx, b.hx), qy = Math.Clamp(dy, -b.hy, b.hy);
            float ex = dx - qx, ey = dy - qy;
            var dist = MathF.Sqrt(ex * ex + ey * ey);
            if (dist > 1e-4f)
            {
                p.nx = ex / dist;
                p.ny = ey / dist;
                p.gap = dist - a.r;
            }
            else
            {
                // Centre inside the box: leave through the nearest face.
                float fx = b.hx - MathF.Abs(dx), fy = b.hy - MathF.Abs(dy);
                var side = fx < fy;
                p.nx = side ? (dx >= 0 ? 1 : -1) : 0;
                p.ny = side ? 0 : (dy >= 0 ? 1 : -1);
                p.gap = -MathF.Min(fx, fy) - a.r;
                qx = side ? p.nx * b.hx : dx;
                qy = side ? dy : p.ny * b.hy;
            }
            p.px = bx + qx;
            p.py = by + qy;
        }

        private static void RelativeVelocity(Pair c, out float vx, out float vy)
        {
            Body a = c.a.body, b = c.b.body;
            vx = (a == null ? 0 : a.vx) - (b == null ? 0 : b.vx);
            vy = (a == null ? 0 : a.vy) - (b == null ? 0 : b.vy);
        }

        private static void Impulse(Pair c, float jx, float jy)
        {
            Body a = c.a.body, b = c.b.body;
            if (a != null)
            {
                a.vx += jx * a.invMass;
                a.vy += jy * a.invMass;
            }
            if (b != null)
            {
                b.vx -= jx * b.invMass;
                b.vy -= jy * b.invMass;
            }
        }

        // Sequential impulses along the normal (with restitution) and the surface (friction), warm started.
        private static void SolveVelocities(List<Pair> contacts)
        {
            foreach (var c in contacts)
            {
                c.mu = MathF.Sqrt(c.a.friction * c.b.friction);
                // Warm start with no more than the sub-step before held, so an impact isn't replayed.
                var warm = MathF.Min(c.jn, c.jn0);
                c.jn0 = c.jn;
                c.jn = warm;
                c.jt = Math.Clamp(c.jt, -c.mu * warm, c.mu * warm);
            }
            foreach (var c in contacts)
            {
                Impulse(c, c.nx * c.jn - c.ny * c.jt, c.ny * c.jn + c.nx * c.jt);
            }
            for (var it = 0; it < VelocityIterations; it++)
            {
                foreach (var c in contacts)
                {
                    RelativeVelocity(c, out var vx, out var vy);
                    var jn = MathF.Max(c.jn + (c.target - (vx * c.nx + vy * c.ny)) / c.w, 0f);
                    Impulse(c, c.nx * (jn - c.jn), c.ny * (jn - c.jn));
                    c.jn = jn;
                    RelativeVelocity(c, out vx, out vy);
                    var max = c.mu * c.jn;
                    var jt = Math.Clamp(c.jt - (vx * -c.ny + vy * c.nx) / c.w, -max, max);
                    Impulse(c, -c.ny * (jt - c.jt), c.nx * (jt - c.jt));
                    c.jt = jt;
                }
            }
        }

        private static void Send(string phase, Pair c)
        {
            GameObject ga = c.a.c.gameObject, gb = c.b.c.gameObject;
            if (ga == null || gb == null)
            {
                return;
            }
            var options = SendMessageOptions.DontRequireReceiver;
            if (c.trigger)
            {
                ga.SendMessage("OnTrigger" + phase + "2D", c.b.c, options);
                gb.SendMessage("OnTrigger" + phase + "2D", c.a.c, options);
                return;
            }
            var exit = phase == "Exit";
            ga.SendMessage("OnCollision" + phase + "2D", Collision(gb, c, c.nx, c.ny, c.b.c, exit), options);
            gb.SendMessage("OnCollision" + phase + "2D", Collision(ga, c, -c.nx, -c.ny, c.a.c, exit), options);
        }

        private static Collision2D Collision(GameObject other, Pair c, float nx, float ny, Collider2D collider, bool exit)
        {
            var contacts = exit
                ? new ContactPoint2D[0]
                : new[] { new ContactPoint2D { point = new Vector2(c.px, c.py), normal = new Vector2(nx, ny), collider = collider } };
            return new Collision2D { gameObject = other, contacts = contacts };
        }
    }
}
