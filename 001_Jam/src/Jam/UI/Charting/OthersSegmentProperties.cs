using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.InteropServices;


namespace Jam.UI.Charting
{
	/// <summary>
	/// Цей клас зберігає параметри сегменту "Інші" діаграми та встановлює їх для серії діаграми з використанням 
	/// механізму групування точок (властивості "CollectedThreshold", "CollectedColor", "CollectedLabel",
	/// "CollectedLegendText") бібліотеки .Net діаграм.
	/// </summary>
    [ComVisible(false)]
    [ClassInterface(ClassInterfaceType.None)]
	[Guid("594CCC65-32FF-483F-821D-8C8C78BB1545")]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(IOthersSegmentProperties))]
	public class OthersSegmentProperties : IOthersSegmentProperties
	{
		#region Змінні

		/// <summary>
		/// Встановлює мінімальне значення точок діаграми, нижче якого всі точки будуть включені
		/// в сегмент "Інші"
		/// </summary>
		private int m_Threshold;


		/// <summary>
	    /// Текст сегменту "Інші" в легенді діаграми.
		/// </summary>
		private string m_LegendText;

        /// <summary>
        /// Captioned shown either on pie dial or in axe legend.
        /// Please, note that if it contains symbol "\n" then first line
        /// is shown on pie dial, full caption is shown in axe legend.
        /// </summary>
        private string m_Caption;

        /// <summary>
        /// Caption 1 line.
        /// </summary>
        private string m_CaptionShort;

		/// <summary>
		/// Колір сегменту "Інші".
		/// </summary>
		private long m_Color;

		/// <summary>
		/// Серія діаграми, до якої застосовуються параметри сегменту "Інші".
		/// </summary>
		private readonly Series m_Series;

		/// <summary>
		/// Максимальна кількість точок діаграми, що відображаються без групування.
		/// </summary>
		private int m_MaxVisibleValues;

		/// <summary>
		/// Текст повідомлення при перевищенні максимальної кількості відображаємих точок
		/// діаграми.
		/// </summary>
		private string m_ExceedMaxValuesErrorText;

		/// <summary>
		/// Заголовок повідомлення при перевищенні максимальної кількості відображаємих точок діаграми.
		/// </summary>
		private string m_ExceedMaxValuesErrorCaption;

		/// <summary>
		/// Властивість, що зберігає інформацію про те, скільки точок має бути на діаграмі,
		/// щоб дрібні сегменти були об'єднані в сегмент "Інші"...
		/// </summary>
		private int m_ShowAtLeast;

		/// <summary>
		/// Порогове значення для підписів сегментів.
		/// </summary>
		private int m_LabelThreshold;
		#endregion

		/// <summary>
		/// Конструктор, що запам'ятовує серію діаграми та встановлює необмежену
	    /// максимальну кількість відображаємих точок.
		/// </summary>
        /// <param name="pSeries"></param>
		public OthersSegmentProperties(Series pSeries)
		{
			// The series is not checked for null; Threshold, Color, LegendText and SetCaptionLevel
			// would then throw when they write to it.
			this.m_Series = pSeries;
			// Set default value as "unlimited"
			this.MaxVisibleValues = -1;
		}

        /// <summary>
        /// Apply Caption property depending on configured CaptionLevel.
        /// </summary>
        /// <param name="pCaptionLevel"></param>
        public void SetCaptionLevel(CaptionLevel pCaptionLevel)
        {
            // Levels other than Long and Short leave CollectedLabel as it was.
            switch(pCaptionLevel)
            {
                case CaptionLevel.Long: m_Series["CollectedLabel"] = m_Caption;
                    break;
                case CaptionLevel.Short:
                    m_Series["CollectedLabel"] = m_CaptionShort;
                    break;
            }
        }
        
		/// <summary>
		/// Порогове (граничне) значення для сегменту "Інші" діаграми, яке визначає, які сегменти будуть включені у даний
		/// сегмент. Поріг застосовується лише тоді, коли точок на діаграмі більше, ніж задано параметром ShowAtLeast.
		/// При значенні нуль і перевищенні MaxVisibleValues відображається повідомлення ExceedMaxValuesErrorText.
		/// </summary>
		public int Threshold
		{
			get
			{
				return this.m_Threshold;
			}
			set
			{
                // The value is stored before any check, so the getter returns it even when the
                // early return below skips the series update.
                this.m_Threshold = value;

				// The warning needs all of these: the threshold is 0, a limit is set, there are
				// more points than the limit, and the text is non-empty. The point count is read
				// only now, so points added later are not checked until Threshold is set again.
				if (this.m_Threshold == 0 && this.MaxVisibleValues != -1)
				 {
				  if (this.m_Series.Points.Count > this.MaxVisibleValues)
				   {  
					if (!String.IsNullOrEmpty(this.ExceedMaxValuesErrorText))
					{
						System.Windows.Forms.MessageBox.Show(ExceedMaxValuesErrorText, ExceedMaxValuesErrorCaption);
						// After the warning, CollectedThreshold keeps its previous series value,
						// even though m_Threshold already holds the new one.
						return;
					}
				   }
				 }
				 // Reached when grouping is allowed, or when the warning was shown without text.
				 // With ShowAtLeast points or fewer, 0 is written so nothing is grouped. The value
				 // is written with the invariant culture because the chart parses this custom
				 // attribute as a string.
				 if (this.m_Series.Points.Count > this.ShowAtLeast)
				 {
					// Точок більше за мінімальну кількість - застосовуємо поріг
					m_Series["CollectedThreshold"] = this.m_Threshold.ToString(CultureInfo.InvariantCulture);
				 }
				 else
				 {
					m_Series["CollectedThreshold"] = (0).ToString(CultureInfo.InvariantCulture);
				 }
			}
		}

		// Заголовок сегменту "Інші"; перший рядок зберігається як короткий заголовок
		public string Caption
		{
			get
			{
				return this.m_Caption;
			}
			set
			{
				this.m_Caption = value;
                // "\r\n" is listed before "\n" so a Windows line break leaves no trailing '\r' in
                // the short caption. A null value throws here. This does not touch the series;
                // SetCaptionLevel has to run afterwards for the label to change.
                this.m_CaptionShort = value.Contains("\n") ? value.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None)[0] : value;
			}
		}

		// Встановлює колір сегменту "Інші"
		public long Color
		{
			get
			{
				return this.m_Color;
			}
			set
			{
				this.m_Color = value;
				// Встановлюємо колір, що буде застосовано...
                if (this.m_Color != 0)
                {
                    // Only the low six hex digits are kept, for example 0xFF → "0000ff" →
                    // "#0000ff" and 0x1FF8000 → "1ff8000" → "#ff8000". A negative value gives
                    // sixteen hex digits, and only the last six are used.
                    string lHexColorCode = Convert.ToString(this.m_Color, 16).PadLeft(6, '0');
                    m_Series["CollectedColor"] = "#" + lHexColorCode.Substring(lHexColorCode.Length - 6, 6);
                }
			}
		}

		/// <summary>
		/// Параметр визначає максимально можливу кількість точок діаграми без групування, після перевищення якої
		/// відображається відповідне повідомлення.
		/// Значення -1 означає відсутність обмеження.
		/// </summary>
		public int MaxVisibleValues
		{
			get
			{
				return this.m_MaxVisibleValues;
			}
			set
			{
				// Changing the limit does not recheck anything; it only takes effect the next time
				// Threshold is set.
				this.m_MaxVisibleValues = value;
			}
		}

		/// <summary>
		/// Текст повідомлення, що відображається при перевищенні значення "MaxVisibleValues".
		/// Якщо текст порожній, повідомлення не відображається.
		/// </summary>
		public string ExceedMaxValuesErrorText
		{
			get
			{
				return this.m_ExceedMaxValuesErrorText;
			}
			set
			{
				this.m_ExceedMaxValuesErrorText = value;
			}
		}

		/// <summary>
		/// Параметр, що задає текст заголовку повідомлення про
		/// те, що кількість точок діаграми перевищила максимальну можливу кількість.
		/// </summary>
		public string ExceedMaxValuesErrorCaption
		{
			get
			{
				return this.m_ExceedMaxValuesErrorCaption;
			}
			set
			{
				this.m_ExceedMaxValuesErrorCaption = value;
			}
		}

		/// <summary>
		/// Текст сегменту "Інші" в легенді діаграми.
		/// </summary>
		public string LegendText
		{
			get
			{
				return this.m_LegendText;
			}

			set
			{
				// Встановлюєм параметр - текст заголовку - "Інші"
				this.m_LegendText = value;
				// Unlike Caption, the legend text is pushed to the series at once.
				m_Series["CollectedLegendText"] = m_LegendText;
			}
		}

		/// <summary>
		/// Мінімальна кількість точок діаграми, при перевищенні якої застосовується поріг сегменту "Інші".
		/// </summary>
		public int ShowAtLeast
		{
			get
			{
				return this.m_ShowAtLeast;
			}
			set
			{
				// Like MaxVisibleValues, this is read only by the Threshold setter, so set it
				// before Threshold.
				this.m_ShowAtLeast = value;
			}
		}

		/// <summary>
		/// Порогове значення для підписів сегментів.
		/// </summary>
		public int LabelThreshold
		{
			get
			{
				return this.m_LabelThreshold;
			}
			set
			{
				this.m_LabelThreshold = value;
			}
		}
	}
}
