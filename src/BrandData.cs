/*
 * Holds one brand entry filled from strings by Init; int.Parse throws on a non-numeric id or
 * order.
 */
using System;
using System.Linq.Expressions;

[Serializable()]
public class BrandData
{
	public BrandData() {
	}
		
		public int id;
		public string name;
		public string texture;
		public int order;

	public void Init (string _id, string _name, string _texture, string _order) 
	{
		id = int.Parse(_id);
		name = _name;
		texture = _texture;
		order = int.Parse(_order);
	}
}
