/*
 * Holds a currency pool that grows by currencyGeneratingSpeed on each OnPulse up to maxCurrency.
 * AddCurrency applies signed amounts and floors the result at zero.
 */
using UnityEngine;

public class EnergyContainerScript : MonoBehaviour {

	public int currency = 100;
	public int currencyGeneratingSpeed = 5;
	public int maxCurrency = 1000;

	public void OnPulse() {
			GenerateCurrency();
	}
	
	private void GenerateCurrency () {
        currency += currencyGeneratingSpeed;

		if(currency > maxCurrency)
		{
			currency = maxCurrency;
		}
	}
	
	//Add or substract amount depending on sign
	public void AddCurrency (int amount) {
		currency += amount;
		if (currency <= 0)
			currency = 0;
	}
	
}
