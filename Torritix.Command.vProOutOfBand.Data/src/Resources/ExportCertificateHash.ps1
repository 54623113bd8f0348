# Prints the hash of a certificate file.
# Arguments: the certificate file and the hash algorithm ("sha1", "sha256" or "sha384").
param([string]$CertificatePath, [string]$Algorithm)

$certificate = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2 $CertificatePath
$hash = [System.Security.Cryptography.HashAlgorithm]::Create($Algorithm.ToUpper()).ComputeHash($certificate.RawData)
New-Object PSObject -Property @{ CertificateHash = [System.BitConverter]::ToString($hash).Replace("-", "") }
