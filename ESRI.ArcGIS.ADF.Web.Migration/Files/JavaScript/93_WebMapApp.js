// Placeholder for the web map application script of 9.3 applications.
