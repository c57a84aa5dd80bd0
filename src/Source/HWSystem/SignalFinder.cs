/*
 * Collects the pins of one hardware module that belong to a given channel and filters them by
 * type. CopyPins goes through GetSignals, which scans the module's CompletePins for the channel
 * number, then keeps only the entries castable to T. The remaining helpers test a signal's pin
 * type against a list of type strings.
 */
using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
	/* ==============================================================================\

							DESCRIPTION

						Synopsis:	General purpose signal-searching module
						



		SignalFinder class role:	- behind various ModulePosition operations 

	\============================================================================== */


    internal class SignalFinder
	{
		#region fields
		private readonly HWModule module;
		#endregion

		#region construction
		internal SignalFinder(
			HWModule module)
		{
			this.module			= module;
		}
		#endregion

		#region methods
			#region internal
		internal IList<T> CopyPins<T>(
			uint channelNo)
			where T : class
		{
			List<StandardSignal> pins = GetSignals(channelNo);
			List<T> sigs = new List<T> ();
			foreach(StandardSignal sig in pins)
			{
                
				T typedSig = sig as T;
                
				if(typedSig != null)
					sigs.Add(typedSig);
			}
			// The result is an array, so callers get a fixed-size list, and Add or Remove on it
			// throws.
			return sigs.ToArray ();
		}
			#endregion

		private List<StandardSignal> GetSignals(
			uint channelNo)
		{
			List <StandardSignal> sigs = new List<StandardSignal>();
			foreach (StandardSignal sig in module.CompletePins)
			{
                
				if(sig.ChannelNo==channelNo)
					sigs.Add(sig);
			}
			return sigs;
		}

		private bool SignalExcludingType(
			ISignal		signal, 
			string[]	signalTypes)
		{
			return !(SignalMatchingType(signal, signalTypes));
		}
		
		private bool SignalMatchingType(
			ISignal		signal, 
			string[]	signalTypes)
		{
			return Array.Exists (
				signalTypes, 
				delegate (
					string type)
				{
					return signal.Pin.Type == type ? true : false;
				} );
		}
		
		private bool TypeDoesMatch(
			StandardSignal		signal, 
			CompareSignalType	comparer, 
			string[]			signalTypes )
		{
			bool doesMatch = false;
			
			// A null or empty type list means no filter: every signal matches and the comparer is
			// never called.
			if ( signalTypes == null || signalTypes.Length == 0 )
			{
				doesMatch = true;
			}
			else
			{
			    doesMatch=comparer(signal, signalTypes);
			}
			return doesMatch;
		}
		#endregion
	}
}
