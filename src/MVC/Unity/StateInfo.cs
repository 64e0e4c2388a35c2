/*
 * Serializable snapshots of a GameObject's state, held as components with their named member
 * values. GetDiff compares one snapshot against others to split members into those that vary and
 * those shared by every state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MVC.Unity
{
	[Serializable]
	public class StateInfo
	{
		public StateInfo()
		{
		}

		public StateComponentInfo Find(Component component)
		{
			// Matches by component reference and returns null when the component was not captured.
			return Components.FirstOrDefault(c => c.Component == component);
		}

		public StateInfo Copy()
		{
			// Only Name and deep copies of the components carry over; the other fields keep their
			// defaults.
			StateInfo result = new StateInfo{Name = Name, Components = new List<StateComponentInfo>()};
			foreach (StateComponentInfo component in Components)
			{
				result.Components.Add(component.Copy());
			}
			return result;
		}

		/// <summary>
		/// For each member, the loop stops at the first state that lacks the component or member,
		/// or that holds a different value. That member's name, without its value, goes to the
		/// result. Members found equal in every state are copied into defaultInfo. Example: "color"
		/// is red here and blue in another state, so it lands in the diff; "size" is 2 in all
		/// states, so it becomes a default. With an empty array both lists stay empty.
		/// </summary>
		public List<StateComponentInfo> GetDiff(StateInfo[] stateInfo, out List<StateComponentInfo> defaultInfo)
		{
			var diff = new List<StateComponentInfo>();
			defaultInfo = new List<StateComponentInfo>();

			foreach (StateComponentInfo component in Components)
			{
				StateComponentInfo filled = null;
				StateComponentInfo blank = null;
				foreach (StateMember member in component.Members)
				{
					string findMemberName = null;
					foreach (StateInfo info in stateInfo)
					{
						bool stop = false;
						StateMember findMember = null;
						StateComponentInfo findComponent = info.Find(component.Component);
						if (findComponent == null)
						{
							stop = true;
						}
						else
						{
							findMember = findComponent.Find(member.Name);
							if (findMember == null)
							{
								stop = true;
							}
						}
						// A null Value here never counts as differing, so a member that is found
						// is treated as equal.
						if (stop || member.Value != null && !member.Value.Equals(findMember.Value))
						{
							findMemberName = member.Name;
							break;
						}
					}
					if (findMemberName != null)
					{
						if (filled == null)
						{
							filled = new StateComponentInfo{Members = new List<StateMember>(), Component = component.Component};
						}
						filled.Members.Add(new StateMember{Name = findMemberName});
					}
					else if (stateInfo.Length > 0)
					{
						//what need by default
						if (blank == null)
						{
							blank = new StateComponentInfo{Members = new List<StateMember>(), Component = component.Component};
						}
						blank.Members.Add(member.Copy());
					}
				}
				
				if (filled != null)
				{
					diff.Add(filled);
				}
				if(blank != null)
				{
					defaultInfo.Add(blank);
				}
			}
			return diff;
		}

		public List<StateComponentInfo> Components;
		public string Name;
		public bool Active;
		public string Tag;
		public int Layer;
		public bool IsStatic;
		public string GameObjectName;
	}

	[Serializable]
	public class StateComponentInfo
	{
		public StateComponentInfo()
		{
		}

		public StateMember Find(string memberName)
		{
			return Members.FirstOrDefault(m => m.Name == memberName);
		}

		public StateComponentInfo Copy()
		{
			// Members are copied one by one, while the Component reference is shared.
			StateComponentInfo result = new StateComponentInfo{Component = Component, Members = new List<StateMember>()};
			foreach (StateMember member in Members)
			{
				result.Members.Add(member.Copy());
			}
			return result;
		}

		public Component Component;
		public List<StateMember> Members;
	}
}
