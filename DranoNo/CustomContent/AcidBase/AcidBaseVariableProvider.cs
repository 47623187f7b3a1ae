/*
 * Binds a Page01ViewModel to model-interface variables. Initialise builds the variable dictionary,
 * connects slider, select and toggle events to view-model setters, and attaches drag handlers to
 * the two concentration sliders. On every Update, after reporting a tick, the view-model values
 * are copied into the output variables and sliders. The first Update also builds the graph point
 * arrays and marker points; later frames only refresh the markers in place and set the *Changed
 * flags. Initialise must run before Update, because Update reads the dictionary keys and fields
 * that Initialise creates.
 */
using DranoNo.ModelInterface.ModelVariables;
using DranoNo.ModelInterface.SlotControlers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Tortaria.Presentation.Acidbase;
using Tortaria.Common;
using Tortaria.Controls.ViewAbstraction;
using Tortaria.ViewModels;
using DranoNo.CustomContent.AcidBase;

namespace DranoNo.CustomContent.AcidBase
{
	public class AcidBaseVariableProvider : DranoNo.ModelInterface.ModelVariableProvider
	{
		//------------------------------------------------------------
		//vm - pointer na Tortariaovy viewmodel
		//v - variables vytvoreny v model interface - argumenty funkcii DropListenerOH & DropListenerH

		Page01ViewModel vm;

		/// <summary>
		/// These variables are kept as fields as well as in the dictionary, so Update and the event
		/// handlers can reach their slot controllers without a lookup.
		/// </summary>
		ModelIntervalVariable Hvar;
		ModelIntervalVariable OHvar;
		ModelSelectVariable HWvar;
		ModelSelectVariable OHWvar;
		ModelTextOutputVariable ReactVar;
		ModelSelectVariable TempVar;
		ModelSelectVariable HydroVar;
		ModelBooleanVariable DilVar;
		ModelOutputVariable SpeedVar;

		/// <summary>
		/// All four flags start true. RefreshPoints sets the three point flags on every frame after
		/// the first, and InitialiseGraphs sets graphsChanged; this class never sets graphsChanged
		/// back to false.
		/// </summary>
		public bool TpointsChanged = true;
		public bool RpointsChanged = true;
		public bool LpointsChanged = true;
		public bool graphsChanged = true;


		/// <summary>
		/// Subtracted from the view-model slider maxima when the H and OH sliders are created, so
		/// each slider's starting upper bound sits just below sliH_max or sliOH_max.
		/// </summary>
		private static double SLI_TOP_MARGIN = 0.00000001;

		/// <summary>
		/// The Cold variants hold the OH, log OH and pOH curves that InitialiseGraphs reads when
		/// warmTrigger is true. On the first build they are also filled.
		/// </summary>
		public PointArray HGraphPointArray { get; private set; }
		public PointArray OHGraphPointArray { get; private set; }
		public PointArray OHColdGraphPointArray { get; private set; }

		public PointArray HLogGraphPointArray { get; private set; }
		public PointArray OHLogGraphPointArray { get; private set; }
		public PointArray OHColdLogGraphPointArray { get; private set; }

		public PointArray PHGraphPointArray { get; private set; }
		public PointArray POHGraphPointArray { get; private set; }
		public PointArray POHColdGraphPointArray { get; private set; }

		public PointArray HPoint { get; private set; }
		public PointArray OHPoint { get; private set; }

		public PointArray HLogPoint { get; private set; }
		public PointArray OHLogPoint { get; private set; }

		public PointArray PHPoint { get; private set; }
		public PointArray POHPoint { get; private set; }

		/// <summary>
		/// Update checks graphsReady and pointsReady so that graphs and points are built once,
		/// lazily, on the first frame.
		/// </summary>
		public bool graphsReady { get; private set; }
		public bool pointsReady { get; private set; }
		public bool warmTrigger { get; private set; }


		public override void Initialise()
		{

			UnityTickProvider.ProvideTick(this);
			vm = new Page01ViewModel();

			graphsReady = false;
			pointsReady = false;
			warmTrigger = false;



			variables = new System.Collections.Generic.Dictionary<string, ModelVariable>();

			variables.Add("pH", new ModelOutputVariable("pH"));

			// The initial value and range come from the view-model; the maximum is reduced by
			// SLI_TOP_MARGIN.
			Hvar = new ModelIntervalVariable("H", "c(H):", (float)vm.H.Value, (float)vm.sliH_min, (float)(vm.sliH_max - SLI_TOP_MARGIN), false);
			Hvar.GetSlotIntervalControler().GetOnFloatValueChangedEvent().AddListener(HValueChanged);
			// The drag handler sits on the slider's GameObject. Its listener reads the current
			// value back from Hvar when a drag happens.
			Hvar.GetSlotIntervalControler().slider.gameObject.AddComponent<SliderDropHandler>().SetDropFunc(new DropListenerH(vm, Hvar));
			variables.Add("H", Hvar);

			variables.Add("Hmax", new ModelOutputVariable("Hmax"));
			variables.Add("Hmin", new ModelOutputVariable("Hmin"));

			OHvar = new ModelIntervalVariable("OH", "c(OH):", (float)vm.OH.Value, (float)vm.sliOH_min, (float)(vm.sliOH_max - SLI_TOP_MARGIN), false);
			OHvar.GetSlotIntervalControler().GetOnFloatValueChangedEvent().AddListener(OHValueChanged);
			OHvar.GetSlotIntervalControler().slider.gameObject.AddComponent<SliderDropHandler>().SetDropFunc(new DropListenerOH(vm, OHvar));
			variables.Add("OH", OHvar);

			variables.Add("OHmax", new ModelOutputVariable("OHmax"));
			variables.Add("OHmin", new ModelOutputVariable("OHmin"));

			// Default index 1 selects the "1" option; HWidthValueChanged maps indexes 0, 1 and 2
			// onto the three view-model width setters.
			HWvar = new ModelSelectVariable("Hwidth", "H beaker width", new string[] { "10", "1", "0.1" }, 1);
			HWvar.GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(HWidthValueChanged);
			variables.Add("Hwidth", HWvar);

			ReactVar = new ModelTextOutputVariable("ReactVar", "Reaction:");
			variables.Add("ReactVar", ReactVar);

			OHWvar = new ModelSelectVariable("OHwidth", "OH beaker width", new string[] { "10", "1", "0.1" }, 1);
			OHWvar.GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(OHWidthValueChanged);
			variables.Add("OHwidth", OHWvar);

			TempVar = new ModelSelectVariable("Temperature", "Temperature", new string[] { "25°C", "37°C" }, 0);
			TempVar.GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(TempChanged);
			variables.Add("Temperature", TempVar);

			HydroVar = new ModelSelectVariable("Hydronium", "Positive ion", new string[] { "H+", "H3O+" }, 0);
			HydroVar.GetSlotSelectControler().GetOnSelectValueChangedEvent().AddListener(HydroChanged);
			variables.Add("Hydronium", HydroVar);
			// Called directly so the reaction label shows the H+ equation before any selection is
			// made. ReactVar is already created above, which this call depends on.
			HydroChanged(0);

			DilVar = new ModelBooleanVariable("Dilution", "Dilution", vm.ToggleDilution.IsChecked);
			DilVar.GetSlotBooleanControler().GetOnBooleanValueChangedEvent().AddListener(DilutionToggled);
			// DilVar is assigned just above because DilutionToggled dereferences it to set the
			// Enabled or Disabled text.
			DilutionToggled(vm.ToggleDilution.IsChecked);
			variables.Add("Dilution", DilVar);

			SpeedVar = new ModelOutputVariable("Speed");
			variables.Add("Speed", SpeedVar);

		}

		private void Update()
		{
			UnityTickProvider.ProvideTick(this);

			ModelOutputVariable variable;

			// Assumes Initialise has added this key; a missing key would throw a
			// KeyNotFoundException here.
			variable = variables["pH"] as ModelOutputVariable;
			variable.SetFloatValue((float)vm.pH.Value);

			//----------------------------------------------------------------
			//pridane premenne pre zobrazovanie hodnot v intervalloch
			variable = variables["Hmax"] as ModelOutputVariable;
			variable.SetFloatValue((float)vm.H.NormMaxValue);

			variable = variables["Hmin"] as ModelOutputVariable;
			variable.SetFloatValue((float)vm.H.NormMinValue);

			variable = variables["OHmax"] as ModelOutputVariable;
			variable.SetFloatValue((float)vm.OH.NormMaxValue);

			variable = variables["OHmin"] as ModelOutputVariable;
			variable.SetFloatValue((float)vm.OH.NormMinValue);

			variable = variables["Speed"] as ModelOutputVariable;
			variable.SetFloatValue((float)vm.Speed.Value);

			// Slider interactivity mirrors vm.EnableSliders. HValueChanged and OHValueChanged
			// check this flag, so a disabled slider does not write back to the view-model.
			Hvar.GetSlotIntervalControler().slider.interactable = vm.EnableSliders.IsChecked;
			OHvar.GetSlotIntervalControler().slider.interactable = vm.EnableSliders.IsChecked;

			Hvar.SetFloatValue((float)vm.H.Value);
			OHvar.SetFloatValue((float)vm.OH.Value);

			// The graphs are built before the points on the first frame; every later frame takes
			// the RefreshPoints branch.
			if (!graphsReady)
			{
				InitialiseGraphs();
				graphsReady = true;
			}

			if (!pointsReady)
			{
				InitialisePoints();
				pointsReady = true;
			}
			else
			{
				RefreshPoints();
			}


		}

		void HValueChanged(float value)
		{
			// Only writes to the view-model while the slider is interactable.
			if ((Hvar.GetSlotControler() as SlotIntervalControler).slider.interactable == true)
			{
				vm.H.SetValue(value);
			}
		}

		void OHValueChanged(float value)
		{

			if ((OHvar.GetSlotControler() as SlotIntervalControler).slider.interactable == true)
			{
				vm.OH.SetValue(value);
			}
		}

		/// <summary>
		/// An index outside 0–2 leaves the width unchanged, but the slider range is still re-read
		/// from the view-model.
		/// </summary>
		void HWidthValueChanged(int value)
		{
			switch (value)
			{
				case 0:
					vm.SetH10();
					break;
				case 1:
					vm.SetH1();
					break;
				case 2:
					vm.SetH01();
					break;
			}
			RefreshMinMaxValues();
		}

		void OHWidthValueChanged(int value)
		{
			switch (value)
			{
				case 0:
					vm.SetOH10();
					break;
				case 1:
					vm.SetOH1();
					break;
				case 2:
					vm.SetOH01();
					break;
			}
			RefreshMinMaxValues();
		}

		/// <summary>
		/// Copies the view-model's normalised ranges onto both sliders, after a width setter may
		/// have changed them.
		/// </summary>
		void RefreshMinMaxValues()
		{
			Hvar.GetSlotIntervalControler().SetMaxValue((float)vm.H.NormMaxValue);
			Hvar.GetSlotIntervalControler().SetMinValue((float)vm.H.NormMinValue);

			OHvar.GetSlotIntervalControler().SetMaxValue((float)vm.OH.NormMaxValue);
			OHvar.GetSlotIntervalControler().SetMinValue((float)vm.OH.NormMinValue);
		}
		void DilutionToggled(bool dilution)
		{
			vm.ToggleDilution.IsChecked = dilution;
			DilVar.GetSlotBooleanControler().SetValueText(vm.ToggleDilution.IsChecked ? "Enabled" : "Disabled");
		}

		/// <summary>
		/// warmTrigger is set before InitialiseGraphs because that method uses it to choose which
		/// OH arrays to overwrite. For example, choosing 37°C calls Temp37, sets warmTrigger to
		/// true, and re-reads only the Cold arrays, so the non-Cold arrays keep the 25°C curves.
		/// </summary>
		void TempChanged(int value)
		{
			switch (value)
			{
				case 0:
					vm.Temp25();
					warmTrigger = false;
					break;
				case 1:
					vm.Temp37();
					warmTrigger = true;
					break;
			}
			InitialiseGraphs();
		}

		void HydroChanged(int value)
		{
			switch (value)
			{
				case 0:
					// The <size=12> tags are rich-text markup that renders the subscript digits at
					// a smaller size.
					ReactVar.SetValueLabel("H<size=12>2</size>O" + "  ⇄ " + "  H⁺ + OH⁻");
					break;
				case 1:
					ReactVar.SetValueLabel("2H<size=12>2</size>O" + "  ⇄ " + "  H<size=12>3</size>O⁺ + OH⁻");
					break;
			}
		}


		private void InitialisePoints()
		{
			//--------------------------------------
			//inicializacia bodov z viewmodelu - pointy sa nemenia viackrat, len su updatovane
			//--------------------------------------
			HPoint = new PointArray(new SimPoint[] { vm.PointH.Point }, 1);
			// Each array wraps a single SimPoint. RefreshPoint mutates index 0, so each array must
			// keep at least one element.
			OHPoint = new PointArray(new SimPoint[] { vm.PointOH.Point }, 1);

			HLogPoint = new PointArray(new SimPoint[] { vm.PointLogH.Point }, 1);
			OHLogPoint = new PointArray(new SimPoint[] { vm.PointLogOH.Point }, 1);

			PHPoint = new PointArray(new SimPoint[] { vm.PointpH.Point }, 1);
			POHPoint = new PointArray(new SimPoint[] { vm.PointpOH.Point }, 1);

		}

		private void RefreshPoints()
		{
			//-----------------------------------
			//updatovanie poloh bodov podla povodnych point z viewmodelu
			//-----------------------------------
			TpointsChanged = RefreshPoint(HPoint, vm.PointH) | RefreshPoint(OHPoint, vm.PointOH);

			// The non-short-circuit | refreshes both points of each pair even when the first one
			// changed; using || would skip updating the second point.
			RpointsChanged = RefreshPoint(HLogPoint, vm.PointLogH) | RefreshPoint(OHLogPoint, vm.PointLogOH);

			LpointsChanged = RefreshPoint(PHPoint, vm.PointpH) | RefreshPoint(POHPoint, vm.PointpOH);

		}

		bool RefreshPoint(PointArray old, ReplaceablePointSource p)
		{
			// Exact float comparison. For example, (1, 2) against a source at (1, 2.5) counts as
			// changed, and both coordinates are copied.
			bool changed = old.Points[0].X != p.Point.X || old.Points[0].Y != p.Point.Y;

			if (changed)
			{
				old.Points[0].X = p.Point.X;
				old.Points[0].Y = p.Point.Y;
			}
			return changed;
		}


		/// <summary>
		/// When graphsReady is false, both the Cold and normal OH sets are filled from the same
		/// view-model graphs. After that, warmTrigger decides which set gets the current curves.
		/// The H, pH and log H arrays are re-read on every call.
		/// </summary>
		private void InitialiseGraphs()
		{
			//--------------------------------------
			//Pri prvotnej inicializacii sa prepinanim hodnot docielova povodnych hodnot vykresli 
			//--povodny graf - bez narazania. Pri zmene nastavenia teploty sa vykresli graf s tou novou 
			//--teplotou a pri dalsich zmenach sa graf prepina medzi tou teplotou a novou aj s narazanim.
			//--------------------------------------
			if (!graphsReady)
			{
				// On the first build the Cold and normal arrays come from identical reads, so both
				// curves start the same.
				POHColdGraphPointArray = vm.GraphpOH.ReadPoints(vm.GraphpOH.TimeRange);
				OHColdLogGraphPointArray = vm.GraphLogOH.ReadPoints(vm.GraphLogOH.TimeRange);
				OHColdGraphPointArray = vm.GraphOH.ReadPoints(vm.GraphOH.TimeRange);

				POHGraphPointArray = vm.GraphpOH.ReadPoints(vm.GraphpOH.TimeRange);
				OHGraphPointArray = vm.GraphOH.ReadPoints(vm.GraphOH.TimeRange);
				OHLogGraphPointArray = vm.GraphLogOH.ReadPoints(vm.GraphLogOH.TimeRange);

			}

			if (warmTrigger)
			{

				POHColdGraphPointArray = vm.GraphpOH.ReadPoints(vm.GraphpOH.TimeRange);
				OHColdLogGraphPointArray = vm.GraphLogOH.ReadPoints(vm.GraphLogOH.TimeRange);
				OHColdGraphPointArray = vm.GraphOH.ReadPoints(vm.GraphOH.TimeRange);


			}
			else
			{

				POHGraphPointArray = vm.GraphpOH.ReadPoints(vm.GraphpOH.TimeRange);
				OHLogGraphPointArray = vm.GraphLogOH.ReadPoints(vm.GraphLogOH.TimeRange);
				OHGraphPointArray = vm.GraphOH.ReadPoints(vm.GraphOH.TimeRange);

			}

			HGraphPointArray = vm.GraphH.ReadPoints(vm.GraphH.TimeRange);
			PHGraphPointArray = vm.GraphpH.ReadPoints(vm.GraphpH.TimeRange);
			HLogGraphPointArray = vm.GraphLogH.ReadPoints(vm.GraphLogH.TimeRange);

			// Signals that the graph arrays were replaced; only this method sets the flag.
			graphsChanged = true;
		}


	}

	//------------------------------------------------------------
	//Vytvorenie listenera na ´event EndDrag - zdielany priestor v2 - utilita

	abstract class DropListener
	{
		/// <summary>
		/// The view-model and the slider variable whose value is forwarded on drag events.
		/// </summary>
		protected Page01ViewModel vm;
		protected ModelOutputVariable v;
		public DropListener(Page01ViewModel vm, ModelOutputVariable v)
		{
			this.vm = vm;
			this.v = v;
		}

		public abstract void dropped();
		public abstract void dragging();
	}

	class DropListenerH : DropListener
	{
		public DropListenerH(Page01ViewModel vm, ModelOutputVariable v) : base(vm, v) { }

		/// <summary>
		/// The slider value is stored in bnd_sliH_value before SliHDrop is called.
		/// </summary>
		public override void dropped()
		{
			vm.bnd_sliH_value = v.GetFloatValue();
			vm.SliHDrop();
		}
		/// <summary>
		/// While dragging, the value goes to both DragSliderH and bnd_sliH_value, so both hold the
		/// latest slider position.
		/// </summary>
		public override void dragging()
		{
			vm.DragSliderH.SetValue(v.GetFloatValue());
			vm.bnd_sliH_value = v.GetFloatValue();
		}
	}

	class DropListenerOH : DropListener
	{
		public DropListenerOH(Page01ViewModel vm, ModelOutputVariable v) : base(vm, v) { }

		public override void dropped()
		{
			vm.bnd_sliOH_value = v.GetFloatValue();
			vm.SliOHDrop();
		}
		public override void dragging()
		{
			vm.DragSliderOH.SetValue(v.GetFloatValue());
			vm.bnd_sliOH_value = v.GetFloatValue();
		}
	}


	/// <summary>
	/// The Unity EventSystem calls OnDrag and OnEndDrag on this component. dfunc must be set
	/// through SetDropFunc before any drag starts, which Initialise does right after AddComponent.
	/// </summary>
	class SliderDropHandler : MonoBehaviour, IEndDragHandler, IDragHandler
	{
		DropListener dfunc;
		public void SetDropFunc(DropListener dfunc)
		{
			this.dfunc = dfunc;
		}
		public void OnDrag(PointerEventData data)
		{
			// Forwards the event only when the pointer data carries a dragged object.
			if (data.pointerDrag != null)
				dfunc.dragging();
		}

		public void OnEndDrag(PointerEventData data)
		{
			if (data.pointerDrag != null)
				dfunc.dropped();
		}
	}

}
