using CtxLog;
using JalvaRex.DataTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalvaRex.ExtensionMethods
{
    /// <summary>
    /// Bulk updates for bound lists; clearing raises one reset notification, and each added item
    /// raises its own.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        public static void SetRange <T> (this ObservableCollection <ValueTextEntry <T> > collection, List <ValueTextEntry <T> > items) where T : IEquatable <T>
        {
            if (collection == null)
            {
                Log.WriteLine(Log.Level.Error, $"{nameof(collection)} == null");
	            return;
            }

            // Special optimization: Only replace collection if contents really differ
            // This speeds up changes to settings profiles whose lists stay the same
            if(collection.EqualsRange(items))
            {
                return;
            }

            collection.Clear();
            collection.AddRange(items);

            return;
        }

        // This is used to implement SetRange above.
	    private static void AddRange <T> (this ObservableCollection <ValueTextEntry <T> > collection, List <ValueTextEntry <T> > items)
		{
			if (collection == null)
			{
				Log.WriteLine(Log.Level.Error, $"{nameof(collection)} == null");
				return;
			}

			if (items == null)
			{
				Log.WriteLine(Log.Level.Error, $"{nameof(items)} == null");
				return;
			}

			items.ForEach(collection.Add);
		}

        /// <summary>
        /// Compares only the Text of each entry, in order and ordinally; Values are ignored, so
        /// entries with equal texts but different values count as equal.
        /// </summary>
        public static bool EqualsRange <T> (this ObservableCollection <ValueTextEntry <T> > collection, List <ValueTextEntry <T> > items) where T : IEquatable <T>
        {
	        if (collection == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(collection)} == null");
		        return false;
	        }

	        if (items == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(items)} == null");
		        return false;
	        }

	        // A null entry matches only another null entry at the same index.
	        if (collection.Count != items.Count)
	        {
		        return false;
	        }

	        for (int i = 0; i < collection.Count; i++)
	        {
		        if (collection[i] == null && items[i] == null)
		        {
			        continue;
		        }

		        if (collection[i] == null ||
			        items[i] == null)
		        {
			        return false;
		        }

		        // An entry of the collection with a null Text throws here.
		        var text = collection[i].Text;
                var otherText = items[i].Text;

		        if(!text.Equals(otherText, StringComparison.Ordinal))
		        {
			        return false;
		        }
	        }

	        return true;
        }

		/* This can be used to set a collection that is not empty
         * we use this on the list of Pages loaded into one document
         */
        public static void SetRange (this ObservableCollection <JalvaRex.Document.Page> collection, List <JalvaRex.Document.Page> items)
        {
	        if (collection == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(collection)} == null");
		        return;
	        }

			collection.Clear();
            collection.AddRange(items);

            return;
        }

        // This is used to implement SetRange above.
        private static void AddRange(this ObservableCollection<JalvaRex.Document.Page> collection, List<JalvaRex.Document.Page> items)
        {
	        if (collection == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(collection)} == null");
		        return;
	        }

	        if (items == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(items)} == null");
		        return;
	        }

			items.ForEach(collection.Add);
        }
    }
}
