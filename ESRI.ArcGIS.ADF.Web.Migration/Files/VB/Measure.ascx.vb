' Placeholder for the measure control's code.
