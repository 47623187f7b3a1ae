/*
 * Drives the acid-base simulation's UI from an AcidBaseVariableProvider on the same GameObject.
 * Each frame it copies the provider's values into the beaker sliders, the pH label, the overflow
 * images and the spinning flow images. It turns the provider's point arrays into
 * StaticGraphDataSource objects for the three graph controllers. Lines are rebuilt only when the
 * provider reports graphsChanged and graphsReady, and points only when pointsReady is set. The
 * provider is shared state: this class clears its change flags once it has drawn them. Start
 * subscribes to select-variable events so beaker widths and hydrogen labels follow the user's
 * choices.
 */
using DranoNo.Utils.Graphs;
using UnityEngine.Events;
using Tortaria.Common;
using UnityEngine;
using UnityEngine.UI;
using DranoNo.Controllers.Public;
using DranoNo.ModelInterface.ModelVariables;

namespace DranoNo.CustomContent.AcidBase
{
	public class AcidBaseControler : MonoBehaviour
	{
		//effect for these panes is overlay so I need to disable them when there is no need for rendering via enable flag (performance reasons!)
		[SerializeField] RectTransform HBeaker;
		[SerializeField] RectTransform OHBeaker;
		[SerializeField] Slider HLevel;
		[SerializeField] Slider OHLevel;
		[SerializeField] Image HOverflow;
		[SerializeField] Image OHOverflow;
		[SerializeField] Image HTube;
		[SerializeField] Image OHTube;
		[SerializeField] Text HLabel;
		[SerializeField] Text OHLabel;
		[SerializeField] Image HFlow;
		[SerializeField] Image OHFlow;
		[SerializeField] Text reactionLabel;
		[SerializeField] Text H2OLabel;
		[SerializeField] Text PHLabel;

		[SerializeField]
		StaticGraphControler TGraph;
		[SerializeField]
		StaticGraphControler LGraph;
		[SerializeField]
		StaticGraphControler RGraph;

		float HRotation = 0;
		float OHRotation = 0;

		bool graphsDone = false;
		bool pointsDoneOnce = false;
		bool forceOHOldCheck = false;
		AcidBaseVariableProvider vp;

		private static float BEAKER_WIDTH_10 = 130f;
		private static float BEAKER_WIDTH_1 = 95f;
		private static float BEAKER_WIDTH_01 = 10f;

		void Start()
		{
			// The provider must sit on this GameObject. Each of the four variables below must be a
			// ModelSelectVariable, or the cast throws InvalidCastException.
			vp = gameObject.GetComponent<AcidBaseVariableProvider>();
			((ModelSelectVariable)vp.GetVariable("Hwidth")).GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(ChangeHBeakerWidth);
			((ModelSelectVariable)vp.GetVariable("OHwidth")).GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(ChangeOHBeakerWidth);
			((ModelSelectVariable)vp.GetVariable("Hydronium")).GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(ChangeHydroLabels);
			((ModelSelectVariable)vp.GetVariable("Temperature")).GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(RedrawHOHGraph);

		}

		// Update is called once per frame
		void Update()
		{
			// Bounds are written before the levels each frame, so the Slider clamps the new value
			// against the current range rather than last frame's.
			HLevel.maxValue = (float)vp.GetVariableValue("Hmax");
			HLevel.minValue = (float)vp.GetVariableValue("Hmin");

			OHLevel.maxValue = (float)vp.GetVariableValue("OHmax");
			OHLevel.minValue = (float)vp.GetVariableValue("OHmin");

			SetPHLevel((float)vp.GetVariableValue("pH"));
			SetHLevel((float)vp.GetVariableValue("H"));
			SetOHLevel((float)vp.GetVariableValue("OH"));

			// The Slider clamps its value to maxValue, so any level at or above the maximum reads
			// as equal to it and turns the overflow image on.
			HOverflow.enabled = HLevel.value >= HLevel.maxValue;
			OHOverflow.enabled = OHLevel.value >= OHLevel.maxValue;

			// Each frame the images turn by Speed degrees about the z axis. The H image turns one
			// way and the OH image the opposite way.
			HFlow.transform.Rotate(0f, 0f, 1f * (float)vp.GetVariableValue("Speed"));
			OHFlow.transform.Rotate(0f, 0f, -1f * (float)vp.GetVariableValue("Speed"));

			//graphs must be updated after they are ready
			if (vp.graphsChanged && vp.graphsReady)
			{
				// The old lines go before the new ones are drawn.
				TGraph.RemoveAllLines();
				// Every graph is cleared before plotting, so each rebuild holds only the current
				// set of lines.
				RGraph.RemoveAllLines();
				LGraph.RemoveAllLines();

				//plot DataSout to StaticGraphControler --> SetDS
				TGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.HGraphPointArray, 2, Color.red));
				RGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.HLogGraphPointArray, 2, Color.red));
				LGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.PHGraphPointArray, 2, Color.red));

				//check hot and cold water and plot its graphs according to this
				if (vp.warmTrigger)
				{
					TGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.OHColdGraphPointArray, 2, Color.grey));
					TGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.OHGraphPointArray, 2, Color.blue));

					RGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.OHLogGraphPointArray, 2, Color.blue));

					LGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.POHGraphPointArray, 2, Color.blue));
				}
				else
				{
					TGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.OHGraphPointArray, 2, Color.grey));
					TGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.OHColdGraphPointArray, 2, Color.blue));
					RGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.OHColdLogGraphPointArray, 2, Color.blue));
					LGraph.AddLinePlot(TortariaPointArrayToStaticGraphDS(vp.POHColdGraphPointArray, 2, Color.blue));
				}

				// Clearing the flag keeps lines from being rebuilt every frame; they are redrawn
				// only when the provider next sets graphsChanged.
				vp.graphsChanged = false;
			}

			//points should be updated after both graphs and points are done
			if (vp.pointsReady)
			{
				//Temperature Graph  color check and update
				if (vp.TpointsChanged || !pointsDoneOnce)
				{
					TGraph.RemoveAllPoints();
					TGraph.AddPoint(TortariaPointArrayToStaticGraphDS(vp.HPoint, 4, Color.red));
					TGraph.AddPoint(TortariaPointArrayToStaticGraphDS(vp.OHPoint, 4, Color.blue));
					vp.TpointsChanged = false;
				}

				//Log Graph red blue check and Update
				if (vp.RpointsChanged || !pointsDoneOnce)
				{
					RGraph.RemoveAllPoints();
					RGraph.AddPoint(TortariaPointArrayToStaticGraphDS(vp.HLogPoint, 4, Color.red));
					RGraph.AddPoint(TortariaPointArrayToStaticGraphDS(vp.OHLogPoint, 4, Color.blue));
					vp.RpointsChanged = false;
				}
				//pH/pOH Graph check and update
				if (vp.LpointsChanged || !pointsDoneOnce)
				{
					LGraph.RemoveAllPoints();
					LGraph.AddPoint(TortariaPointArrayToStaticGraphDS(vp.PHPoint, 4, Color.red));
					LGraph.AddPoint(TortariaPointArrayToStaticGraphDS(vp.POHPoint, 4, Color.blue));
					vp.LpointsChanged = false;
				}

				// Once set, only the per-graph change flags cause points to be redrawn.
				pointsDoneOnce = true;
			}
		}

		public void SetHLevel(float level)
		{
			HLevel.value = level;
		}

		public void SetOHLevel(float level)
		{
			OHLevel.value = level;
		}

		public void SetPHLevel(float level)
		{
			// Rounds to one decimal, e.g. 7.04 becomes "7.0", using the current culture's decimal
			// separator.
			PHLabel.text = level.ToString("f1");
		}

		/// <summary>
		/// Copies each point into a float StaticGraphPoint and takes the axis limits from the
		/// array's 2D bounding range, so each plot is scaled to its own data. It returns null when
		/// the array or its Points is null.
		/// </summary>
		private StaticGraphDataSource TortariaPointArrayToStaticGraphDS(Tortaria.Common.PointArray ptArray, int lineWidth, Color lineColor)
		{
			if (ptArray == null || ptArray.Points == null)
			{
				return null;
			}

			SimPoint[] points = ptArray.Points;
			StaticGraphPoint[] staticPoints = new StaticGraphPoint[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				staticPoints[i] = new StaticGraphPoint((float)points[i].X, (float)points[i].Y);
			}

			var range = ptArray.BoundingRange2D();

			return new StaticGraphDataSource(staticPoints, (float)range.RangeX.MinValue, (float)range.RangeX.MaxValue, (float)range.RangeY.MinValue, (float)range.RangeY.MaxValue, lineWidth, lineColor);
		}

		private void ChangeHBeakerWidth(int value)
		{
			ChangeBeakerWidth(value, HBeaker);
		}

		private void ChangeOHBeakerWidth(int value)
		{
			ChangeBeakerWidth(value, OHBeaker);
		}

		/// <summary>
		/// The select index picks the width: 0 gives 130, 1 gives 95 and 2 gives 10. Any other
		/// value leaves the beaker's size unchanged.
		/// </summary>
		private void ChangeBeakerWidth(int value, RectTransform beaker)
		{
			switch (value)
			{
				case 0:
					beaker.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BEAKER_WIDTH_10);
					break;
				case 1:
					beaker.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BEAKER_WIDTH_1);
					break;
				case 2:
					beaker.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BEAKER_WIDTH_01);
					break;
			}
		}

		private void RedrawHOHGraph(int value)
		{
			forceOHOldCheck = true;
		}

		/// <summary>
		/// The labels use rich-text size tags for the subscript 2 and 3. Index 0 shows H⁺ above
		/// H2O, and index 1 shows H3O⁺ above 2H2O. Other values keep the current labels.
		/// </summary>
		private void ChangeHydroLabels(int value)
		{
			switch (value)
			{
				case 0:
					HLabel.text = "H⁺";
					H2OLabel.text = "H<size=12>2</size>O";
					break;
				case 1:
					HLabel.text = "H<size=12>3</size>O⁺";
					H2OLabel.text = "2H<size=12>2</size>O";
					break;
			}
		}
	}
}
