// Stand-in for the Unity engine, not a rebuild: an animator with parameters, clips whose events call their
// method by name, and root motion; a nav agent that walks straight over the floor.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        sealed class Clip
        {
            public float length;
            public (float time, string method)[] events;
        }

        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        readonly Dictionary<string, Clip> _clips = new Dictionary<string, Clip>();
        Clip _playing;
        float _clipTime;

        /// <summary>Set by the host: the root motion's speed along the object's forward, times the float parameter named here.</summary>
        public float rootSpeed;
        public string rootParameter = "";

        /// <summary>Set by the host: the clip that a trigger plays, with its animation events.</summary>
        public void AddClip(string trigger, float length, params (float time, string method)[] events) =>
            _clips[trigger] = new Clip { length = length, events = events };

        public Vector3 deltaPosition { get; private set; }
        public Quaternion targetRotation => transform.rotation;

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetTrigger(string name) => _parameters[name] = true;

        /// <summary>Moves the value toward the target, the more slowly the longer the damping time.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            var current = GetFloat(name);
            SetFloat(name, current + (value - current) * Mathf.Clamp01(deltaTime / dampTime));
        }

        /// <summary>A trigger set while a clip plays waits for its end.</summary>
        internal override void Step()
        {
            deltaPosition = transform.forward * (rootSpeed * GetFloat(rootParameter) * Time.deltaTime);
            gameObject.SendMessage("OnAnimatorMove");
            if (_playing == null)
            {
                var trigger = _clips.Keys.FirstOrDefault(GetBool);
                if (trigger == null) return;
                _parameters[trigger] = false;
                _playing = _clips[trigger];
                _clipTime = 0;
            }
            var from = _clipTime;
            _clipTime += Time.deltaTime;
            foreach (var (time, method) in _playing.events)
            {
                if (time >= from && time < _clipTime) gameObject.SendMessage(method);
            }
            if (_clipTime >= _playing.length) _playing = null;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3? _destination;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }

        /// <summary>Walks straight to the destination on the floor, facing its way.</summary>
        internal override void Step()
        {
            if (isStopped || _destination == null) return;
            var way = _destination.Value - transform.position;
            way.y = 0;
            if (way.magnitude < 1e-3f) return;
            transform.rotation = Quaternion.Euler(0, Mathf.Atan2(way.x, way.z) * Mathf.Rad2Deg, 0);
            var p = transform.position + (way.magnitude <= speed * Time.deltaTime ? way : way.normalized * (speed * Time.deltaTime));
            p.y = 0;
            transform.position = p;
        }
    }
}
