// Stand-in for AnimatorStateMachineUtil (the Mecanim state-callback plugin; no Mecanim here). The Animator has no state
// graph, so the current state of layer "Base" follows its bools by this rule, evaluated each Update:
// Jumping → Base.Jump, else Attacking → Base.Attack, else Aiming → Base.Aim, else Moving → Base.Move, else Base.Idle
// (KnockBacking has no state of its own). On a change the exit methods of the old state run, then the enter methods
// of the new one; then the update methods of the current state run every frame.
// By default the state methods are the methods marked [StateEnterMethod]/[StateUpdateMethod]/[StateExitMethod] on the object's components.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace AnimatorStateMachineUtil
{
	public class AnimatorStateMachineUtil : MonoBehaviour
	{
		public class StateMethod
		{
			public string state;
			public Action method;
		}

		protected List<StateMethod> updateStateMethods = new List<StateMethod>();
		protected List<StateMethod> enterStateMethods = new List<StateMethod>();
		protected List<StateMethod> exitStateMethods = new List<StateMethod>();
		public Animator Animator { get; private set; }
		string current;

		protected void Awake()
		{
			Animator = GetComponent<Animator>();
			DiscoverStateMethods();
		}

		protected virtual void DiscoverStateMethods()
		{
			foreach (var c in GetComponents<MonoBehaviour>())
				foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					foreach (StateMethodAttribute a in m.GetCustomAttributes(typeof(StateMethodAttribute), true))
						(a is StateEnterMethod ? enterStateMethods : a is StateExitMethod ? exitStateMethods : updateStateMethods)
							.Add(CreateStateMethod(a.state, (Action)Delegate.CreateDelegate(typeof(Action), c, m), c));
		}

		protected StateMethod CreateStateMethod(string state, Action method, Component component)
		{
			return new StateMethod { state = state, method = method };
		}

		protected void Update()
		{
			var state = "Base." + (Animator.GetBool("Jumping") ? "Jump" : Animator.GetBool("Attacking") ? "Attack"
				: Animator.GetBool("Aiming") ? "Aim" : Animator.GetBool("Moving") ? "Move" : "Idle");
			if (state != current) {
				if (current != null) Run(exitStateMethods, current);
				current = state;
				Run(enterStateMethods, current);
			}
			Run(updateStateMethods, current);
		}

		static void Run(List<StateMethod> methods, string state)
		{
			foreach (var m in methods)
				if (m.state == state) m.method();
		}
	}

	public abstract class StateMethodAttribute : Attribute
	{
		public readonly string state;
		protected StateMethodAttribute(string state) { this.state = state; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class StateEnterMethod : StateMethodAttribute { public StateEnterMethod(string state) : base(state) { } }
	[AttributeUsage(AttributeTargets.Method)]
	public class StateUpdateMethod : StateMethodAttribute { public StateUpdateMethod(string state) : base(state) { } }
	[AttributeUsage(AttributeTargets.Method)]
	public class StateExitMethod : StateMethodAttribute { public StateExitMethod(string state) : base(state) { } }
}
