/*
 * Loads the scene's module tree: Awake publishes the shared state to nModule.Game.STATE, and
 * Start, unless a Module is already present, collects every ModuleProxy and loads them in autoload
 * priority groups, one group after another. Each proxy is swapped for its prefab instance, whose
 * own proxies load the same way before the module registers; the module's Ready call releases its
 * group. After the last group the state is marked ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace nCore
{
	public class Main : MonoBehaviour
	{
		public bool trace;

		public readonly nState.State STATE = new nState.State();

		void Awake()
		{
			nModule.Game.STATE = STATE;
		}

		void Start()
		{
			var roots = SceneManager.GetActiveScene().GetRootGameObjects();

			//check for non-unloaded modules to prevent false-loads
			foreach (var root in roots)
			{
				// Inactive objects count too, so any leftover module stops loading and the ready
				// flag is never set.
				var modules = root.GetComponentsInChildren<Module>(true);
				if (modules.Length > 0)
				{
					Debug.LogWarning("Please Unload ALL modules");
					return;
				}
			}

			//get all ModuleProxies from scene
			var rootProxies = new List<ModuleProxy>();
			foreach (var root in roots)
			{
				var proxies = root.GetComponentsInChildren<ModuleProxy>(true);
				rootProxies.AddRange(proxies);
			}

			LoadChildren(rootProxies.ToArray(), "ROOT", () =>
			{
				//report app is ready
				STATE._meta.isReady.val = true;
				Debug.Log("ALL MODULES LOADED");
			});
		}

		void LoadChildren(ModuleProxy[] proxies, string parentName, Action callback)
		{
			//find highest priority
			var maxPriority = 0;
			// Priorities become array indexes: autoload priorities 0, 2 and 2 give three groups
			// with group 1 empty; a negative priority is out of range.
			foreach (var proxy in proxies)
			{
				if (proxy.autoload && proxy.autoloadPriority > maxPriority)
				{
					maxPriority = proxy.autoloadPriority;
				}
			}

			//create priority groups
			var priorityGroups = new List<ModuleProxy>[maxPriority + 1];
			for (var i = 0; i < priorityGroups.Length; i++)
			{
				priorityGroups[i] = new List<ModuleProxy>();
			}

			//sort proxies by groups
			foreach (var proxy in proxies)
			{
				if (proxy.autoload)
				{
					priorityGroups[proxy.autoloadPriority].Add(proxy);
				}
			}

			if (trace)
			{
				var sb = new StringBuilder();
				sb.Append(parentName + "(children) - ");

				for (var i = 0; i < priorityGroups.Length; i++)
				{
					var priorityGroup = priorityGroups[i];
					sb.Append("[");
					if (priorityGroup.Count > 0)
					{
						foreach (var proxy in priorityGroup)
						{
							sb.Append(proxy.name + ", ");
						}

						// Drops the trailing ", "; the trim after the loop drops the one after the
						// last group, giving e.g. ROOT(children) - [A, B], [], [C].
						sb.Length -= 2;
					}

					sb.Append("], ");
				}

				sb.Length -= 2;

				Debug.Log(sb.ToString());
			}

			//load groups sequentially
			LoadChildrenGroup(0, priorityGroups, callback);
		}

		void LoadChildrenGroup(int groupIndex, List<ModuleProxy>[] groups, Action callback)
		{
			if (groupIndex < groups.Length)
			{
				var group = groups[groupIndex];
				var groupSize = group.Count;
				if (groupSize == 0)
				{
					//skip empty group
					groupIndex++;
					LoadChildrenGroup(groupIndex, groups, callback);
				}
				else
				{
					//load all modules in group, do callback when complete
					foreach (var proxy in group)
					{
						LoadModule(proxy, () =>
						{
							// Every callback of the group shares this counter, so the next group
							// starts only after the last module reports ready; one that never does
							// stalls all later groups and the final callback.
							groupSize--;
							if (groupSize == 0)
							{
								groupIndex++;
								LoadChildrenGroup(groupIndex, groups, callback);
							}
						});
					}
				}
			}
			else
			{
				//no more groups
				callback();
			}
		}

		private void LoadModule(ModuleProxy proxy, Action callback)
		{
			if (proxy.embededPrefab == null)
			{
				Debug.LogWarning("Missing embededPrefab: " + proxy.name);
				// The proxy is skipped but still counts as done, so later groups and the ready flag
				// do not wait for it.
				callback();
				return;
			}

			var instance = Instantiate(proxy.embededPrefab, proxy.transform.parent, false);
			// The prefab root must carry a Module component, or module is null here.
			var module = instance.GetComponent<Module>();
			module.name = proxy.name;
			// Puts the instance in the proxy's slot among its siblings before the proxy is
			// destroyed.
			module.transform.SetSiblingIndex(proxy.transform.GetSiblingIndex());
			Destroy(proxy.gameObject);

			var childProxies = instance.GetComponentsInChildren<ModuleProxy>(true);
			LoadChildren(childProxies, module.name, () =>
			{
				if (trace)
				{
					Debug.Log(module.name + ": Register");
				}

				module.Register(proxy.variant, STATE, callback);
			});
		}

		public void Snapshot()
		{
			Debug.Log("Snapshot");
		}

		public void UnhideAllProxies()
		{
			var roots = SceneManager.GetActiveScene().GetRootGameObjects();
			var proxies = new List<ModuleProxy>();
			foreach (var root in roots)
			{
				var rootProxies = root.GetComponentsInChildren<ModuleProxy>(true);
				foreach (var proxy in rootProxies)
				{
					proxies.Add(proxy);
				}
			}

			foreach (var proxy in proxies)
			{
				// Clears hideFlags on all proxies, inactive ones included, so they show in the
				// hierarchy and are saved again.
				proxy.gameObject.hideFlags = HideFlags.None;
			}
		}
	}
}
