// Stand-in for the app store's in-app billing: a product list with prices. A purchase answers
// unpaid unless a test called ApproveNextPurchase first; restore reports nothing owned.
using System;
using System.Linq;
using UnityEngine;

public static class Store {
	public class Product {
		public string id;
		public string price;
		public Product(string id, string price) { this.id = id; this.price = price; }
	}

	public static readonly Product[] Products = {
		new Product("double_exp", "¥360"),
		new Product("item_1", "¥120"),
		new Product("item_3", "¥360"),
		new Product("item_5", "¥600"),
		new Product("item_10", "¥1200"),
	};

	static bool approveNext;

	public static string PriceOf(string productId) {
		return Products.First(p => p.id == productId).price;
	}

	/// <summary>Tests only: the next purchase is paid.</summary>
	public static void ApproveNextPurchase() {
		approveNext = true;
	}

	public static void Purchase(string productId, Action<bool> done) {
		bool paid = approveNext;
		approveNext = false;
		Debug.Log("Store purchase " + productId + (paid ? ": paid" : ": not paid"));
		done(paid);
	}

	public static void Restore(Action<string[]> done) {
		Debug.Log("Store restore: nothing owned");
		done(new string[0]);
	}
}
