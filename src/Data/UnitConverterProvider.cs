namespace ALTENOR.Data
{
	/// <summary>
	/// Supplies the unit converters for one measurements system. The converter instances stay the
	/// same when the system changes; their units are set anew, so they raise their own change events.
	/// The parameterless constructor gives imperial units, the default of jobs and persons.
	/// </summary>
	public class UnitConverterProvider : IUnitConverterProvider
	{
		private const double DegreesPerRadian = 180 / System.Math.PI;
		private const double PoundsPerKilogram = 2.2;

		private readonly UnitConverter smallDistanceUnitConverter = new UnitConverter();
		private readonly UnitConverter distanceUnitConverter = new UnitConverter();
		private readonly UnitConverter areaUnitConverter = new UnitConverter();
		private readonly UnitConverter bigDistanceUnitConverter = new UnitConverter();
		private readonly UnitConverter angleUnitConverter = new UnitConverter();
		private readonly UnitConverter weightUnitConverter = new UnitConverter();
		private readonly UnitConverter bigWeightUnitConverter = new UnitConverter();
		private readonly UnitConverter weightPerAreaUnitConverter = new UnitConverter();
		private readonly UnitConverter speedConverter = new UnitConverter();

		public UnitConverterProvider()
			: this(MeasurementsSystem.Imperial)
		{
		}

		public UnitConverterProvider(MeasurementsSystem measurementsSystem)
		{
			SetUnits(measurementsSystem);
		}

		public UnitConverter SmallDistanceUnitConverter { get { return smallDistanceUnitConverter; } }

		public UnitConverter DistanceUnitConverter { get { return distanceUnitConverter; } }

		public UnitConverter AreaUnitConverter { get { return areaUnitConverter; } }

		public UnitConverter BigDistanceUnitConverter { get { return bigDistanceUnitConverter; } }

		public UnitConverter AngleUnitConverter { get { return angleUnitConverter; } }

		public UnitConverter WeightUnitConverter { get { return weightUnitConverter; } }

		public UnitConverter BigWeightUnitConverter { get { return bigWeightUnitConverter; } }

		public UnitConverter WeightPerAreaUnitConverter { get { return weightPerAreaUnitConverter; } }

		public UnitConverter SpeedConverter { get { return speedConverter; } }

		/// <summary>
		/// Sets every converter to the units of the given system and then calls
		/// <see cref="OnMeasurementsSystemChanged"/>.
		/// </summary>
		public void SetMeasurementsSystem(MeasurementsSystem measurementsSystem)
		{
			SetUnits(measurementsSystem);
			OnMeasurementsSystemChanged();
		}

		protected virtual void OnMeasurementsSystemChanged()
		{
		}

		private void SetUnits(MeasurementsSystem measurementsSystem)
		{
			// Model values are metres, kilograms, radians and km/h; each factor turns a model value
			// into the shown unit.
			angleUnitConverter.SetUnit(DegreesPerRadian, "°", "{0:0.###}°", "°", "{0:0.###}°", 1, 1);
			if (measurementsSystem == MeasurementsSystem.Imperial)
			{
				smallDistanceUnitConverter.SetUnit(1 / UnitConstants.Inches, "in", null, "\"", "{0:0.###}\"", 1, 1);
				distanceUnitConverter.SetUnit(1 / UnitConstants.Feet, "ft", null, "'", "{0:0.###}'", 1, 1);
				areaUnitConverter.SetUnit(1 / (UnitConstants.Feet * UnitConstants.Feet), "sq ft", null, "sq ft", null, 1, 1);
				bigDistanceUnitConverter.SetUnit(1 / 1609.344, "mi", null, "mi", null, 1, 1);
				weightUnitConverter.SetUnit(PoundsPerKilogram, "lb", null, "lb", null, 1, 1);
				bigWeightUnitConverter.SetUnit(PoundsPerKilogram / 2000, "ton", null, "ton", null, 1, 1);
				weightPerAreaUnitConverter.SetUnit(1 / UnitConstants.Psf, "psf", null, "psf", null, 1, 1);
				speedConverter.SetUnit(1 / 1.609344, "mph", null, "mph", null, 1, 1);
			}
			else
			{
				smallDistanceUnitConverter.SetUnit(1000, "mm", null, "mm", null, 1, 1);
				distanceUnitConverter.SetUnit(1, "m", null, "m", null, 1, 1);
				areaUnitConverter.SetUnit(1, "m²", null, "m²", null, 1, 1);
				bigDistanceUnitConverter.SetUnit(0.001, "km", null, "km", null, 1, 1);
				weightUnitConverter.SetUnit(1, "kg", null, "kg", null, 1, 1);
				bigWeightUnitConverter.SetUnit(0.001, "t", null, "t", null, 1, 1);
				weightPerAreaUnitConverter.SetUnit(1, "kg/m²", null, "kg/m²", null, 1, 1);
				speedConverter.SetUnit(1, "km/h", null, "km/h", null, 1, 1);
			}
		}
	}
}
