// Stand-in for the Unity engine: Animator that records triggers and runs the clip events the scene gave them.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		struct Due { public Animator animator; public float time; public string method; }

		static readonly List<Due> due = new List<Due>();
		// Kept with the clips, so Instantiate gives a clone the same events.
		[SerializeField] List<(string trigger, float seconds, string method)> events = new List<(string, float, string)>();

		public float speed = 1f;
		// Host/test member: every trigger set so far, in order.
		public readonly List<string> triggers = new List<string>();

		// Host/test member: after SetTrigger(trigger), at +seconds (scaled by speed), SendMessage(method) to this object.
		public void AddEvent(string trigger, float seconds, string method) { events.Add((trigger, seconds, method)); }

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			foreach (var e in events)
				if (e.trigger == name)
					due.Add(new Due { animator = this, time = Time.time + (speed > 0 ? e.seconds / speed : e.seconds), method = e.method });
		}

		// Events that fell due run on active, enabled animators; those of destroyed ones are dropped.
		internal static void RunDueEvents()
		{
			foreach (Due d in due.ToArray())
			{
				if (d.time > Time.time && !d.animator.destroyed) continue;
				due.Remove(d);
				if (!d.animator.destroyed && d.animator.enabled && d.animator.gameObject.activeInHierarchy)
					d.animator.gameObject.Send(d.method, null, false, true);
			}
		}

		internal static void ResetState() { due.Clear(); }
	}
}
