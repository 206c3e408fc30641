/*
 * Developer tools that the inspector exposes as buttons: adding currency, creating shop entries
 * from the bear's hat children, forcing a lost game and switching the bear's table state. A P key
 * toggles a pause.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using Lanvinor;

namespace Game {
	public class DebugManager : Lanvinor.DebugManager<DebugManager> {
		[Button]
		public void Test() {
        }

		[Button]
		public void AddCurrency() {
			C.I.saveM.save.currency.Value += 50;
		}

		[Button]
		public void GenerateHatsPresets() {
			// Any hat child whose name already matches a shop item id is skipped, so running this
			// twice adds no duplicates.
			foreach (Transform hat in FindObjectOfType<Bear>().transform.FindDeepChildrenStartsWith("hat ", true)) {
				if (P.I.shopItems.Find(i => i.id == hat.name)) {
					continue;
				}
				
				ShopItemModel model = new ShopItemModel();
				model.id = hat.name;
				P.I.shopItems.Add(model);
			}
		}

		[DisableInEditorMode, Button]
		void TestLooseGame() {
			FindObjectOfType<GameManager>().LooseGame();
			// Pauses the editor right after the loss so its state can be inspected.
			Debug.Break();
		}
		
		[DisableInEditorMode, Button]
		void TestBearSwitchTableSide() {
			Bear bear = FindObjectOfType<Bear>();

			if (bear.State == Bear.AiState.StandOnTableSide) {
				bear.State = Bear.AiState.Idle;
			} else {
				bear.State = Bear.AiState.StandOnTableSide;
			}
		}
		
		/// <summary>
		/// Time scale from before the pause. For example, at 1, P stores 1 and sets 0; the next P
		/// restores 1.
		/// </summary>
		float ts;
		public override void ManagerUpdate() {
			if (Input.GetKeyDown(KeyCode.P)) {
				if (Time.timeScale.Equals(0f)) {
					Time.timeScale = ts;
				} else {
					ts = Time.timeScale;
					Time.timeScale = 0f;
				}
			}
		}
	}
}
