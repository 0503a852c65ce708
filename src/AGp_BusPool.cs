/*
 * Keeps a name-keyed table of AGp_Bus objects. add_bus creates at most one bus per name, get_bus
 * and set_volume look a bus up by name, and getAllBusses exposes the table's live values.
 */
using System.Collections;
public class AGp_BusPool
{
	public enum error {ok, source_null, no_source, no_bus, bus_already_added};
	
	
	Hashtable bus_pool_ = new Hashtable();
	
	public AGp_BusPool()
	{
	}
	
	
	public error add_bus(string bus_name) 
	{
		// The Hashtable indexer returns null for a missing key, so null here means the name is
		// still free.
		AGp_Bus ag_bus = (AGp_Bus) bus_pool_[bus_name];
		if (ag_bus != null) {
			return error.bus_already_added;
		}
		
		ag_bus = new AGp_Bus(bus_name);
		bus_pool_.Add(bus_name, ag_bus);
		
		return error.ok;
	}
	
	
	public AGp_Bus get_bus(string bus_name)
	{
		return (AGp_Bus)(bus_pool_[bus_name]);
	}
	
	
	public error set_volume(string bus_name, AGp_Bus.GainType gainType, float volume) 
	{
		AGp_Bus ag_bus = (AGp_Bus)bus_pool_[bus_name];
		if (ag_bus == null) {
			return error.no_bus;
		}
		
		ag_bus.setBusVolume(gainType, volume);
		
		return error.ok;
	}
	
	public ICollection getAllBusses()
	{
		return bus_pool_.Values;
	}
	
	
}
