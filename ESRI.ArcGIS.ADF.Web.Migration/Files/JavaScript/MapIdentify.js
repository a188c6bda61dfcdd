// Placeholder for the identify tool script.
