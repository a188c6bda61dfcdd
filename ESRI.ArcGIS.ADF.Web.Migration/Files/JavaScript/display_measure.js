// Placeholder for the measure tool script.
