/*
 * Builds ready-made lists of value/text pairs for the enums used by the settings, so a view-model
 * can bind to a list instead of assembling its own. Every method follows one pattern: take all
 * values of one enum from Enum.GetValues, wrap each with its display text from the Text extension,
 * and copy the result into a new ObservableCollection. The methods differ only in ordering. Some
 * order by numeric value, some by display text, and some keep the order Enum.GetValues returns.
 * The language list also drops the member whose value is zero. Each call returns a fresh
 * collection, so callers never share or mutate one another's lists.
 */
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace JalvaRex.Helpers
{
    /// <summary>
    ///  Created this class because maybe view-models shouldn't each have their own method of setting collections.
    ///  Maybe they ought to be provided with them.
    /// </summary>
    public static class EntryCollectionHelper
    {
        /// <summary>
        /// Entries come out in ascending numeric order of the enum values. Enum.GetValues already
        /// sorts by unsigned magnitude, so the explicit (int) ordering only changes the result when
        /// a member is negative.
        /// </summary>
        public static ObservableCollection<ValueTextEntry<AutoNaming>> GetAutoNamingCollection()
        {
            return new ObservableCollection<ValueTextEntry<AutoNaming>>(
                Enum.GetValues(typeof(AutoNaming)).Cast<AutoNaming>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<AutoNaming>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<BwPointMethod>> GetBwPointMethodCollection()
        {
            return new ObservableCollection<ValueTextEntry<BwPointMethod>>(
                Enum.GetValues(typeof(BwPointMethod)).Cast<BwPointMethod>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<BwPointMethod>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<ColorMode>> GetColorModeCollection()
        {
            return new ObservableCollection<ValueTextEntry<ColorMode>>(
                Enum.GetValues(typeof(ColorMode)).Cast<ColorMode>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<ColorMode>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<ColorSpace>> GetColorSpaceCollection()
        {
            // Sorted by display text rather than by value. OrderBy on strings uses the
            // culture-sensitive default comparer, so the order can differ between cultures.
            // Entries with equal text keep their enum order because OrderBy is stable.
            return new ObservableCollection<ValueTextEntry<ColorSpace>>(
                Enum.GetValues(typeof(ColorSpace)).Cast<ColorSpace>().Select(x => new ValueTextEntry<ColorSpace>()
                {
                    Value = x,
                    Text = x.Text()
                })
                .OrderBy(x => x.Text)
            );
        }

        public static ObservableCollection<ValueTextEntry<ColorSpaceIntent>> GetColorSpaceIntentCollection()
        {
            return new ObservableCollection<ValueTextEntry<ColorSpaceIntent>>(
                Enum.GetValues(typeof(ColorSpaceIntent)).Cast<ColorSpaceIntent>().Select(x => new ValueTextEntry<ColorSpaceIntent>()
                {
                    Value = x,
                    Text = x.Text()
                })
                .OrderBy(x => x.Text)
            );
        }

        /// <summary>
        /// No ordering is applied here, so the list keeps Enum.GetValues order, which is ascending
        /// unsigned value.
        /// </summary>
        public static ObservableCollection<ValueTextEntry<DwfBwCompression>> GetDwfBwCompressionCollection()
        {
            return new ObservableCollection<ValueTextEntry<DwfBwCompression>>(
                Enum.GetValues(typeof(DwfBwCompression)).Cast<DwfBwCompression>().Select(x => new ValueTextEntry<DwfBwCompression>
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<FileType>> GetFileTypeCollection()
        {
            // Alphabetical by display text, the same ordering as the colour-space lists above.
            return new ObservableCollection<ValueTextEntry<FileType>>(
                Enum.GetValues(typeof(FileType)).Cast<FileType>().Select(x => new ValueTextEntry<FileType>
                {
                    Value = x,
                    Text = x.Text()
                })
                .OrderBy(x => x.Text)
            );
        }

        public static ObservableCollection<ValueTextEntry<Justification>> GetJustificationCollection()
        {
            return new ObservableCollection<ValueTextEntry<Justification>>(
                Enum.GetValues(typeof(Justification)).Cast<Justification>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<Justification>
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<Language>> GetLanguageCollection()
        {
            return new ObservableCollection<ValueTextEntry<Language>>(
                Enum.GetValues(typeof(Language)).Cast<Language>().Where(x => x != 0).Select(
                    x => new ValueTextEntry<Language>()
                    {
                        Value = x,
                        Text = x.Text()
                    })
                    .OrderBy(x => x.Text)
            );
        }

        public static ObservableCollection<ValueTextEntry<PositionAfterScan>> GetPositionAfterScanCollection()
        {
            // This one and the rendering-intent and rotation lists below use numeric order, like
            // the auto-naming list.
            return new ObservableCollection<ValueTextEntry<PositionAfterScan>>(
                Enum.GetValues(typeof(PositionAfterScan)).Cast<PositionAfterScan>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<PositionAfterScan>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<RenderingIntent>> GetRenderingIntentCollection()
        {
            return new ObservableCollection<ValueTextEntry<RenderingIntent>>(
                Enum.GetValues(typeof(RenderingIntent)).Cast<RenderingIntent>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<RenderingIntent>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<Rotation>> GetRotationCollection()
        {
            return new ObservableCollection<ValueTextEntry<Rotation>>(
                Enum.GetValues(typeof(Rotation)).Cast<Rotation>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<Rotation>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<TiffBwCompression>> GetTiffBwCompressionCollection()
        {
            // Like the DWF list, no ordering is applied, so entries follow Enum.GetValues order.
            return new ObservableCollection<ValueTextEntry<TiffBwCompression>>(
                Enum.GetValues(typeof(TiffBwCompression)).Cast<TiffBwCompression>().Select(x => new ValueTextEntry<TiffBwCompression>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<TiffCompression>> GetTiffCompressionCollection()
        {
            return new ObservableCollection<ValueTextEntry<TiffCompression>>(
                Enum.GetValues(typeof(TiffCompression)).Cast<TiffCompression>().Select(x => new ValueTextEntry<TiffCompression>()
                {
                    Value = x,
                    Text = x.Text()
                })
            );
        }

        public static ObservableCollection<ValueTextEntry<Units>> GetUnitsCollection()
        {
            // Units are listed alphabetically by display text, not by value.
            return new ObservableCollection<ValueTextEntry<Units>>(
                Enum.GetValues(typeof(Units)).Cast<Units>().Select(
                    x => new ValueTextEntry<Units>()
                    {
                        Value = x,
                        Text = x.Text()
                    })
                    .OrderBy(x => x.Text)
            );
        }
    }
}
