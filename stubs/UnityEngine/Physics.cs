/*
 * Stand-in for the Unity engine, not the engine itself: a plain physics step for axis-aligned box
 * colliders. Gravity and velocity move the bodies; bodies are held out of colliders that have no
 * rigidbody; OnCollisionEnter and OnCollisionExit reach the scripts on both objects when enabled
 * colliders start or stop touching. A body on a joint follows its parent instead of moving alone.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbodies, box colliders and a single physics step for the game scripts; the members
    /// marked below act other than Unity's.
    /// </summary>
    public enum ForceMode
    {
        Impulse,
        VelocityChange
    }

    public enum RigidbodyConstraints
    {
        None,
        FreezePositionZ
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public float mass = 1;
        public RigidbodyConstraints constraints;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : force;
        }

        public void MovePosition(Vector3 position)
        {
            this.position = position;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Unity simulates this as a real joint with a connected body and limits; here it has no
    /// members, and Step leaves any rigidbody on its object unmoved, so that body keeps its place
    /// relative to its parent.
    /// </summary>
    public class CharacterJoint : Component
    {
    }

    public class Collision
    {
        public Transform transform;
        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Collider otherCollider;
        public Vector3 point, normal;
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// The host's collision matrix: colliders on these two layers never touch.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static void Step()
        {
            var live = Engine.scene.Where(o => !o.destroyed).ToList();
            var boxes = live.SelectMany(o => o.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
            var moving = boxes.Select(c => c.rigidbody != null).ToList();
            var walls = boxes.Where((c, i) => !moving[i]).ToList();
            foreach (var body in live.Where(o => o.GetComponent<CharacterJoint>() == null).SelectMany(o => o.components.OfType<Rigidbody>()))
            {
                if (body.useGravity)
                {
                    body.velocity += Vector3.down * 9.81f * Time.deltaTime;
                }
                if (body.constraints == RigidbodyConstraints.FreezePositionZ)
                {
                    body.velocity.z = 0;
                }
                body.position += body.velocity * Time.deltaTime;
                var box = body.GetComponent<BoxCollider>();
                if (box == null || !box.enabled)
                {
                    continue;
                }
                // Colliders on ignored layers are still pushed out of walls here, because the
                // layer check is made only for messages; in Unity an ignored pair neither collides
                // nor gets messages.
                foreach (var wall in walls)
                {
                    var depth = Overlap(box, wall, out var normal, out _);
                    if (depth > 0)
                    {
                        body.position += normal * depth;
                        body.velocity -= normal * System.Math.Min(0, Vector3.Dot(body.velocity, normal));
                    }
                }
            }

            // When both boxes have rigidbodies, the pair only gets messages here, and nothing
            // pushes the two apart, unlike in Unity.
            var now = new Dictionary<(BoxCollider, BoxCollider), ContactPoint>();
            for (var i = 0; i < boxes.Count; i++)
            {
                for (var j = i + 1; j < boxes.Count; j++)
                {
                    if ((moving[i] || moving[j]) && !ignored.Contains((boxes[i].gameObject.layer, boxes[j].gameObject.layer)) &&
                        Overlap(boxes[i], boxes[j], out var normal, out var point) > -0.01f)
                    {
                        now[(boxes[i], boxes[j])] = new ContactPoint { point = point, normal = normal };
                    }
                }
            }
            var before = touching;
            touching = new HashSet<(BoxCollider, BoxCollider)>(now.Keys);
            foreach (var (a, b) in before.Where(pair => !touching.Contains(pair)))
            {
                Tell(a, b, "OnCollisionExit");
                Tell(b, a, "OnCollisionExit");
            }
            foreach (var contact in now.Where(pair => !before.Contains(pair.Key)))
            {
                var (a, b) = contact.Key;
                Tell(a, b, "OnCollisionEnter", new ContactPoint { otherCollider = b, point = contact.Value.point, normal = contact.Value.normal });
                Tell(b, a, "OnCollisionEnter", new ContactPoint { otherCollider = a, point = contact.Value.point, normal = -contact.Value.normal });
            }
        }

        static void Tell(Collider self, Collider other, string message, params ContactPoint[] contacts)
        {
            if (!self.gone)
            {
                Engine.SendAll(self.gameObject, message, new Collision { transform = other.transform, contacts = contacts });
            }
        }

        /// <summary>
        /// How deep the boxes overlap along the shallowest axis (below zero: the gap between them),
        /// the normal along that axis pointing from b into a, and the middle of the overlap.
        /// </summary>
        static float Overlap(BoxCollider a, BoxCollider b, out Vector3 normal, out Vector3 point)
        {
            // Boxes are treated as unrotated and centred on the transform's position, while
            // Unity's BoxCollider turns with its transform.
            Vector3 atA = a.transform.position, atB = b.transform.position;
            var depth = float.MaxValue;
            var shallowest = 0;
            normal = point = Vector3.zero;
            for (var axis = 0; axis < 3; axis++)
            {
                var axisDepth = (a.size[axis] + b.size[axis]) / 2 - System.Math.Abs(atA[axis] - atB[axis]);
                point[axis] = (System.Math.Max(atA[axis] - a.size[axis] / 2, atB[axis] - b.size[axis] / 2) + System.Math.Min(atA[axis] + a.size[axis] / 2, atB[axis] + b.size[axis] / 2)) / 2;
                if (axisDepth < depth)
                {
                    depth = axisDepth;
                    shallowest = axis;
                }
            }
            if (depth > -0.01f)
            {
                // Against the way the boxes closed, or from b's centre where they did not move.
                var closing = (a.rigidbody?.velocity ?? Vector3.zero) - (b.rigidbody?.velocity ?? Vector3.zero);
                normal[shallowest] = closing[shallowest] != 0 ? -System.Math.Sign(closing[shallowest]) : atA[shallowest] < atB[shallowest] ? -1 : 1;
            }
            return depth;
        }
    }
}
