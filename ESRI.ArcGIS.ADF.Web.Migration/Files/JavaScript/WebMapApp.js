// Placeholder for the web map application script.
